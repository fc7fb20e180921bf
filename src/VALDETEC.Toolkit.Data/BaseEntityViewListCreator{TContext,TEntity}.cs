/*
 * Builds an EntityVirtualList for TEntity. CreateView merges the caller's filter with Builder,
 * asks the subclass for a page data provider factory, and creates the list with MaxBlockCount,
 * BlockSize and PlaceholderPosition. Changed handlers are kept in fChangedHandlers, so handlers
 * subscribed before a list exists are attached to each new list, and later ones reach the current
 * list as well.
 */
using System;
using System.ComponentModel;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    public abstract class BaseEntityViewListCreator<TContext, TEntity> : BaseEntityViewListCreator
        where TContext : TkObjectContext, new()
        where TEntity : BaseEntityObject, new() {
        private EntityObjectVirtualList<TEntity> fList;
        private EventHandler<ListChangedEventArgs> fChangedHandlers;

        protected BaseEntityViewListCreator() {
            // The table name is read from TEntity's attribute once, at construction.
            TableName = TableNameAttribute.GetTableName(typeof(TEntity), true);
        }

        public override AbstractViewList CreateView(IParamBuilder builder) {
            IParamBuilder parameter = EntityParamBuilder.MergeQueryBuilder(builder, Builder);
            IPageDataProviderFactory<TEntity> factory = CreatePageDataProviderFactory(parameter);
            // fList is replaced on every call. Later add and remove calls on Changed affect only
            // this newest list.
            fList = new EntityVirtualList<TContext, TEntity>(factory, MaxBlockCount, BlockSize) { PlaceholderPosition = PlaceholderPosition };
            if (fChangedHandlers != null) {
                fList.Changed += fChangedHandlers;
            }
            return fList;
        }

        protected abstract IPageDataProviderFactory<TEntity> CreatePageDataProviderFactory(IParamBuilder builder);

        /// <summary>
        /// Every handler is stored for future lists and is also applied to the current list, if one
        /// exists.
        /// </summary>
        public override event EventHandler<ListChangedEventArgs> Changed {
            add {
                fChangedHandlers += value;
                if (fList != null)
                    fList.Changed += value;
            }
            remove {
                fChangedHandlers -= value;
                if (fList != null)
                    fList.Changed -= value;
            }
        }
    }
}
