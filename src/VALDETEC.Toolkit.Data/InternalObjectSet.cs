/*
 * Adapts a typed ObjectSet<T> to the non-generic IObjectSet, so callers can query an entity set
 * without knowing T. Both Fetch overloads share CreateQuery. It adds a where-clause from the
 * builder when the builder is not empty, and an order-by when the sort collection yields text.
 */
using System.Linq;
using System.Data.Objects.DataClasses;
using System.ComponentModel;
using System.Data.Objects;
using System.Data.Common;

namespace VALDETEC.Toolkit.Data
{
    internal class InternalObjectSet<T> : IObjectSet
        where T : EntityObject
    {
        private readonly ObjectSet<T> fObjectSet;

        public InternalObjectSet(ObjectSet<T> objectSet)
        {
            fObjectSet = objectSet;
        }

        public ObjectQuery ObjectQuery
        {
            get
            {
                return fObjectSet;
            }
        }

        public ObjectResult Fetch(IParamBuilder builder, SortDescriptionCollection sort)
        {
            // AppendOnly leaves entities the context already tracks unchanged instead of
            // overwriting them with the fetched values.
            return CreateQuery(builder, sort).Execute(MergeOption.AppendOnly);
        }

        // 为了DataTableHelper的GetData方法实现部分数据的缓冲，添加的函数，根据指定的projection返回IQueryable<DbDataRecord>查询结果
        public ObjectQuery<DbDataRecord> Fetch(string projection, IParamBuilder builder, SortDescriptionCollection sort)
        {
            // The projected query is returned unexecuted, so it runs when the caller enumerates
            // it.
            return CreateQuery(builder, sort).Select(projection);
        }

        private ObjectQuery<T> CreateQuery(IParamBuilder builder, SortDescriptionCollection sort)
        {
            ObjectQuery<T> query;
            if (!EntityParamBuilder.IsEmpty(builder))
                query = fObjectSet.Where(builder.Sql, EntityParamBuilder.GetParams(builder));
            else
                query = fObjectSet;
            string order = TkObjectContext.GetOrder(sort, null);
            if (!string.IsNullOrEmpty(order))
                query = query.OrderBy(order);
            return query;
        }
    }
}
