/*
 * Serves entities page by page from a TContext query and acts as both the factory and the provider
 * it hands out. Create resets the cached count and chooses the filter and sort to use, combining
 * the caller's builder with the default one given at construction. FetchData and Count then query
 * through EntityHelper with those settings. Fetched and newly created entities pass through
 * overridable hooks.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    public abstract class BaseEntityPageDataProviderFactory<TContext, TEntity> : IPageDataProviderFactory<TEntity>, IPageDataProvider<TEntity>
        where TContext : TkObjectContext, new()
        where TEntity : EntityObject, new() {
        private readonly IParamBuilder fDefaultBuilder;
        private readonly SortDescriptionCollection fDefaultSortDescriptions;
        private IParamBuilder fBuilder;
        private SortDescriptionCollection fSortDescriptions;
        /// <summary>
        /// -1 means the row count has not been queried yet. Create resets it to -1.
        /// </summary>
        private int fCount = -1;
        private readonly int fMaxCount;

        protected BaseEntityPageDataProviderFactory(IParamBuilder builder, SortDescriptionCollection sortDesription, int maxCount) {
            fMaxCount = maxCount;
            fDefaultBuilder = fBuilder = builder;
            fDefaultSortDescriptions = fSortDescriptions = sortDesription;
        }

        public int Count {
            get {
                // The count is queried once and cached until the next Create. The reported value
                // is capped at fMaxCount, so 5000 matching rows with a maxCount of 1000 reports
                // 1000.
                if (fCount == -1)
                    fCount = EntityHelper.Count<TContext, TEntity>(fBuilder);
                return Math.Min(fCount, fMaxCount);
            }
        }

        public TEntity[] FetchData(int pageIndex, int pageSize) {
            // Each returned entity goes through OnItemFetched before the array is returned.
            TEntity[] entities = EntityHelper.FetchData<TContext, TEntity>(fBuilder, fSortDescriptions, pageIndex, pageSize);
            foreach (TEntity entity in entities) {
                OnItemFetched(entity);
            }
            return entities;
        }

        public TEntity CreateNewItem() {
            TEntity entity = new TEntity();
            OnItemCreated(entity);
            return entity;
        }

        protected virtual void OnItemCreated(TEntity obj) {
        }

        protected virtual void OnItemFetched(TEntity obj) {
        }

        /// <summary>
        /// The default of -1 means the entity is not located.
        /// </summary>
        public virtual int IndexOf(TEntity data) {
            return -1;
        }

        /// <summary>
        /// A null sortDesc falls back to the default sort. Returns this instance, so every provider
        /// obtained from Create shares one state, and a later Create changes the filter and sort
        /// that earlier results use.
        /// </summary>
        public IPageDataProvider<TEntity> Create(IParamBuilder builder, SortDescriptionCollection sortDesc) {
            fCount = -1;
            fSortDescriptions = sortDesc ?? fDefaultSortDescriptions;
            // Empty caller builder: use the default one, or null if that is empty too. Empty
            // default: use the caller's builder. Both non-empty: merge them.
            if (EntityParamBuilder.IsEmpty(builder))
                fBuilder = EntityParamBuilder.IsEmpty(fDefaultBuilder) ? null : fDefaultBuilder;
            else if (EntityParamBuilder.IsEmpty(fDefaultBuilder))
                fBuilder = EntityParamBuilder.IsEmpty(builder) ? null : builder;
            else
                fBuilder = EntityParamBuilder.CreateParamBuilder(builder, fDefaultBuilder);
            return this;
        }

        public IParamBuilder Builder {
            get { return fBuilder; }
        }

        public SortDescriptionCollection SortDescriptions {
            get { return fSortDescriptions; }
        }
    }
}
