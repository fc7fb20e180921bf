/*
 * Builds the virtual list of child entities for one table, combining a filter given at
 * construction with one given per call. It keeps Changed subscribers attached to whichever list it
 * built last. Each CreateView call replaces the stored list, and the handlers kept in
 * fChangedHandlers are subscribed to the new list, so subscribing before or after CreateView both
 * work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// IViewListCreator类型用于对附属实体实现DetailsView的绑定
    /// </summary>
    /// <typeparam name="TContext">附属实体的Context类型</typeparam>
    /// <typeparam name="TEntity">附属实体的类型</typeparam>
    /// <remarks>
    /// 该类中包含了附属对象的一个AbstractViewList类型的实例。该实例是通过一些其他的属性创建出来的
    /// </remarks>
    public sealed class ChildEntityViewListCreator<TContext, TEntity> : IViewListCreator, IListChanged
        where TContext : TkObjectContext, new()
        where TEntity : BaseEntityObject, new()
    {
        private EntityObjectVirtualList<TEntity> fList;
        private readonly int fBlockSize;
        private readonly IParamBuilder fBuilder;
        private readonly SortDescriptionCollection fSortDesription;
        private readonly int fMaxBlockCount;
        private readonly string fTableName;

        public ChildEntityViewListCreator(IParamBuilder builder, SortDescriptionCollection sortDesription, int maxBlockCount, int blockSize)
        {
            fBlockSize = blockSize;
            fMaxBlockCount = maxBlockCount;
            fSortDesription = sortDesription;
            fBuilder = builder;
            // The table name comes from TEntity's table attribute and is resolved once here.
            fTableName = TableNameAttribute.GetTableName(typeof(TEntity), true);
        }

        /// <summary>
        /// 本附属实体对应的表名
        /// </summary>
        public string TableName
        {
            get
            {
                return fTableName;
            }
        }

        /// <summary>
        /// 创建列表
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        public AbstractViewList CreateView(IParamBuilder builder)
        {
            IParamBuilder subBuilder;
            // Either filter builder is used as it is when it is the only one; when both exist
            // EntityParamBuilder merges them, and when neither exists null is passed on.
            if (builder == null && fBuilder == null)
                subBuilder = null;
            else if (builder == null)
                subBuilder = fBuilder;
            else if (fBuilder == null)
                subBuilder = builder;
            else
                subBuilder = EntityParamBuilder.CreateParamBuilder(builder, fBuilder);
            // The factory is given null as its index builder, so its IndexOf returns -1 for every
            // entity.
            IPageDataProviderFactory<TEntity> factory = new EntityPageDataProviderFactory<TContext, TEntity>(null, subBuilder, fSortDesription);
            fList = new EntityObjectVirtualList<TEntity>(factory, fMaxBlockCount, fBlockSize);
            // Re-attaches every handler subscribed so far to the freshly built list.
            if (fChangedHandlers != null)
            {
                fList.Changed += fChangedHandlers;
            }
            return fList;
        }

        private EventHandler<ListChangedEventArgs> fChangedHandlers;

        public event EventHandler<ListChangedEventArgs> Changed
        {
            add
            {
                // The handler is recorded for lists built later and is also attached to the
                // current list if one exists.
                fChangedHandlers += value;
                if (fList != null)
                    fList.Changed += value;
            }
            remove
            {
                fChangedHandlers -= value;
                if (fList != null)
                    fList.Changed -= value;
            }
        }

        public AbstractViewVirtualList<TEntity> List
        {
            get
            {
                // Null until CreateView is first called.
                return fList;
            }
        }
    }
}
