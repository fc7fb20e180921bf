/*
 * Provider factory for entity queries that can also report where an entity sits in the full
 * filtered and sorted result. The shorter constructors default the filter and sort to null and the
 * record limit to Int32.MaxValue. IndexOf opens its own object context and database context on
 * each call and asks the index builder for the SQL that yields the position.
 */
using System;
using System.ComponentModel;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Data;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 实体值对象页数据提供器工厂
    /// </summary>
    /// <typeparam name="TContext">实体值对象所属的上下文</typeparam>
    /// <typeparam name="TEntity">实体值对象的类型</typeparam>
    /// <remarks>
    /// 该类包含两个职能
    /// 1：创建一个能实现分页查询的实体值对象数组
    /// 2：产生该实体值对象在全部的查询结果中的位置
    /// 第二个功能是IEditableCollectionView.AddNew时必须使用的，否则会发生不可预料的情况
    /// </remarks>
    public class EntityPageDataProviderFactory<TContext, TEntity> : BaseEntityPageDataProviderFactory<TContext, TEntity>
        where TContext : TkObjectContext, new()
        where TEntity : EntityObject, new()
    {
        private readonly IIndexSqlBuilder<TEntity> fIndexSqlBuilder;

        /// <summary>
        /// 构造一个EntityPageDataProviderFactory的实例
        /// </summary>
        /// <param name="indexSqlBuilder">实体记录的定位生成器</param>
        public EntityPageDataProviderFactory(IIndexSqlBuilder<TEntity> indexSqlBuilder)
            : this(indexSqlBuilder, null, null)
        {
        }

        /// <summary>
        /// 构造一个EntityPageDataProviderFactory的实例
        /// </summary>
        /// <param name="indexSqlBuilder">实体记录的定位生成器</param>
        /// <param name="builder">过滤条件生成器</param>
        /// <param name="sortDesription">排序条件集合</param>
        public EntityPageDataProviderFactory(IIndexSqlBuilder<TEntity> indexSqlBuilder, IParamBuilder builder, SortDescriptionCollection sortDesription)
            : this(indexSqlBuilder, builder, sortDesription, Int32.MaxValue)
        {
        }

        /// <summary>
        /// 构造一个EntityPageDataProviderFactory的实例
        /// </summary>
        /// <param name="indexSqlBuilder">实体记录的定位生成器</param>
        /// <param name="builder">过滤条件生成器</param>
        /// <param name="sortDesription">排序条件集合</param>
        /// <param name="maxCount">虚拟表的记录上限</param>
        public EntityPageDataProviderFactory(IIndexSqlBuilder<TEntity> indexSqlBuilder, IParamBuilder builder, SortDescriptionCollection sortDesription, int maxCount)
            : base(builder, sortDesription, maxCount)
        {
            fIndexSqlBuilder = indexSqlBuilder;
        }

        /// <summary>
        /// 获取实体值对象在虚拟表中的位置
        /// </summary>
        public override int IndexOf(TEntity data)
        {
            // Without an index builder the position is unknown, and -1 is returned.
            if (fIndexSqlBuilder == null) return -1;
            TkObjectContext context = null;
            DbContext dbContext = null;
            try
            {
                context = new TContext();
                dbContext = context.CreateDbContext();
                // The SQL is built from the factory's current filter, its sort descriptions and
                // the entity itself.
                string sql = fIndexSqlBuilder.GetIndexSql(Builder, SortDescriptions, data);
                // The scalar result is converted to int.
                return DataSetUtil.ExecuteScalar(sql, dbContext).Value<int>();
            }
            finally
            {
                // Disposes the database context before the object context that created it, and
                // only those that were actually created.
                if (dbContext != null)
                    dbContext.Dispose();
                if (context != null)
                    context.Dispose();
            }
        }
    }
}
