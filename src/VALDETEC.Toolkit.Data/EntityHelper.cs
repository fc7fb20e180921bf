/*
 * Each method runs one Entity Framework operation against a fresh TContext: a fetch, a count or a
 * save. The context is disposed before the method returns, so none outlives a call. Fetched rows
 * are copied into arrays while the context is still open, because an ObjectResult is enumerated
 * once and depends on that context. The where-clause and its parameters travel in an
 * IParamBuilder, and paging and saving are handled by the TkObjectContext members.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Data.Objects;
using VALDETEC.Toolkit.Sys;
using System.Data.Common;
using System.Data.Objects.DataClasses;
using System.Windows;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    public static class EntityHelper
    {
        #region Public Methods
        public static TEntity[] FetchData<TContext, TEntity>(IParamBuilder builder, SortDescriptionCollection sort, int pageIndex, int pageSize) 
            where TContext : TkObjectContext, new()
            where TEntity : EntityObject
        {
            using (TkObjectContext context = new TContext())
            {
                using (ObjectResult<TEntity> dataObject = context.FetchData<TEntity>(builder, sort, pageIndex, pageSize))
                {
                    // ToArray must run inside both using blocks; returning the ObjectResult itself
                    // would hand back results whose context is already disposed.
                    return dataObject.ToArray();
                }
            }
        }

        public static TEntity[] FetchFirstPage<TContext, TEntity>(IParamBuilder builder, SortDescriptionCollection sort, int pageSize, out int count)
            where TContext : TkObjectContext, new()
            where TEntity : EntityObject
        {
            using (TkObjectContext context = new TContext())
            {
                // The total and the first page come from the same context, so a paging caller gets
                // both in one call; page index 0 is the first page.
                count = context.Count<TEntity>(builder);
                using (ObjectResult<TEntity> dataObject = context.FetchData<TEntity>(builder, sort, 0, pageSize))
                {
                    return dataObject.ToArray();
                }
            }
        }

        public static int Count<TContext, TEntity>(IParamBuilder builder)
            where TContext : TkObjectContext, new()
            where TEntity : EntityObject
        {
            using (TkObjectContext context = new TContext())
            {
                // An empty builder (null, Empty, or blank Sql) takes the unfiltered Count
                // overload, so no empty where-clause reaches the context.
                return EntityParamBuilder.IsEmpty(builder) ? context.Count<TEntity>() : context.Count<TEntity>(builder);
            }
        }

        public static void Save<TContext, TEntity>(IChangedData<TEntity> changedData)
            where TContext : TkObjectContext, new()
            where TEntity : EntityObject
        {
            using (TkObjectContext context = new TContext())
            {
                context.SaveData<TEntity>(changedData);
            }
        }

        public static void Save<TContext, TMaster, TDetail>(IChangedData<TMaster> masterData, IChangedData<TDetail> detailData)
            where TContext : TkObjectContext, new()
            where TMaster : EntityObject
            where TDetail : EntityObject
        {
            using (TkObjectContext context = new TContext())
            {
                // Both change sets are attached before a single SaveChanges, so master and detail
                // rows are written in one save rather than two.
                context.AttachData<TMaster>(masterData);
                context.AttachData<TDetail>(detailData);
                context.SaveChanges();
            }
        }

        public static int Count<TContext, TEntity>()
            where TContext : TkObjectContext, new()
            where TEntity : EntityObject
        {
            using (TkObjectContext context = new TContext())
            {
                return context.Count<TEntity>();
            }
        }
        #endregion
    }
}
