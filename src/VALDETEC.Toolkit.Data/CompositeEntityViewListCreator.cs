/*
 * List creator for entities that have child tables. Items holds the child creators and can be
 * filled from XAML as content. The factory it produces hands those child creators to each entity,
 * and setting BlockSize or MaxBlockCount here pushes the same value down to the child creators
 * that derive from BaseEntityViewListCreator.
 */
using System.ComponentModel;
using System.Windows.Markup;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 用于创建一个能表示附属对象列表的控件列表创建器
    /// </summary>
    /// <typeparam name="TContext">实体对应的数据源上下文对象</typeparam>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <remarks>
    /// 由于附属实体也可以是一个有附属实体的实体，因此该类的TEntity类型必须实现IDetailRelationable接口。关于附属实体请参阅下面其他类型的说明
    /// </remarks>
    [ContentProperty("Items")]
    [DefaultProperty("Items")]
    public class CompositeEntityViewListCreator<TContext, TEntity> : BaseEntityViewListCreator<TContext, TEntity>
        where TContext : TkObjectContext, new()
        where TEntity : BaseEntityObject, IDetailRelationable, new()
    {
        private readonly ViewListCreatorCollection fItems;

        /// <summary>
        /// 构建一个CompositeEntityViewListCreator的实例
        /// </summary>
        public CompositeEntityViewListCreator()
        {
            fItems = new ViewListCreatorCollection();
        }

        /// <summary>
        /// 获取附属对象列表
        /// </summary>
        public ViewListCreatorCollection Items
        {
            get { return fItems; }
        }

        /// <summary>
        /// 创建页数据提供器工厂
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        protected override IPageDataProviderFactory<TEntity> CreatePageDataProviderFactory(IParamBuilder builder)
        {
            // Passes the Items collection itself, so the factory enumerates its current contents
            // each time it attaches creators to an entity.
            return new CompositeEntityPageDataProviderFactory<TContext, TEntity>(builder, this.SortDesription, this.MaxBlockCount, fItems);
        }

        public override int BlockSize
        {
            get
            {
                return base.BlockSize;
            }
            set
            {
                base.BlockSize = value;
                // Only children already in Items when the setter runs receive the value; creators
                // of other types are skipped.
                foreach (var item in fItems)
                {
                    BaseEntityViewListCreator creator = item as BaseEntityViewListCreator;
                    if (creator != null)
                        creator.BlockSize = value;
                }
            }
        }

        public override int MaxBlockCount
        {
            get
            {
                return base.MaxBlockCount;
            }
            set
            {
                base.MaxBlockCount = value;
                // Propagates the value in the same way as BlockSize does.
                foreach (var item in fItems)
                {
                    BaseEntityViewListCreator creator = item as BaseEntityViewListCreator;
                    if (creator != null)
                        creator.MaxBlockCount = value;
                }
            }
        }
    }
}
