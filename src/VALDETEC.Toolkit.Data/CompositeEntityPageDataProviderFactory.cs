/*
 * Page data provider factory for entities that own child lists. Every entity it creates or fetches
 * gets each configured child creator registered under that creator's table name, so the entity's
 * child lists can be built later.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
    internal class CompositeEntityPageDataProviderFactory<TContext, TEntity> : BaseEntityPageDataProviderFactory<TContext, TEntity>
        where TContext : TkObjectContext, new()
        where TEntity : BaseEntityObject, IDetailRelationable, new()
    {
        private readonly IEnumerable<IViewListCreator> fChildCreators;

        public CompositeEntityPageDataProviderFactory(IParamBuilder builder, SortDescriptionCollection sortDesription, int maxCount, IEnumerable<IViewListCreator> childCreators)
            : base(builder, sortDesription, maxCount)
        {
            fChildCreators = childCreators;
        }

        private void AttachViewListCreator(TEntity obj)
        {
            // Runs for both new and fetched entities, so either kind can reach its child lists.
            foreach (var creator in fChildCreators)
            {
                obj.SetViewListCreator(creator.TableName, creator);
            }
        }

        protected override void OnItemCreated(TEntity obj)
        {
            AttachViewListCreator(obj);
        }

        protected override void OnItemFetched(TEntity obj)
        {
            AttachViewListCreator(obj);
        }
    }

}
