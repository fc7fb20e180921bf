/*
 * Entity list bound to one object context type, whose SaveChanges writes the tracked changes
 * through EntityHelper. One constructor builds an EntityPageDataProviderFactory from a default
 * sort, a filter and an index builder; the other accepts any factory.
 */
using System.ComponentModel;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 实体类型对应的视图列表
    /// </summary>
    /// <typeparam name="TContext">实体类对应的上下文对象</typeparam>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <remarks>
    /// 该类在整个数据框架里具有很重要的意义。
    /// </remarks>
    public class EntityVirtualList<TContext, TEntity> : EntityObjectVirtualList<TEntity>
        where TContext : TkObjectContext, new()
        where TEntity : BaseEntityObject, new()
    {
        /// <summary>
        /// 构造一个EntityVirtualList类型的实例
        /// </summary>
        /// <param name="defaultSort">默认的排序条件</param>
        /// <param name="filterSql">过滤条件生成器</param>
        /// <param name="indexSqlBuilder">该类实体的SQL查询语句中的定位语句生成器</param>
        /// <param name="maxBlockCount">最多缓冲页数</param>
        /// <param name="blockSize">一页中最多的数据个数</param>
        public EntityVirtualList(SortDescriptionCollection defaultSort, IParamBuilder filterSql, IIndexSqlBuilder<TEntity> indexSqlBuilder, int maxBlockCount, int blockSize)
            : base(new EntityPageDataProviderFactory<TContext, TEntity>(indexSqlBuilder, filterSql, defaultSort), maxBlockCount, blockSize)
        {
        }

        public EntityVirtualList(IPageDataProviderFactory<TEntity> providerFactory, int maxBlockCount, int blockSize)
            : base(providerFactory, maxBlockCount, blockSize)
        {
        }

        public override void SaveChanges(bool autoCommit)
        {
            // Any open new row or edit is committed first, so that it becomes part of the change
            // set.
            CommitChanges();
            if (autoCommit)
            {
                // With autoCommit the change set is saved and the tracker is cleared; without it
                // only the open edit is committed and the tracked changes remain.
                EntityHelper.Save<TContext, TEntity>(CreateChangedData());
                this.AcceptChanges();
            }
        }
    }
}
