using System.ComponentModel;
using System.Data.Common;
using System.Data.Objects;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 对象集
    /// </summary>
    public interface IObjectSet
    {
        /// <summary>
        /// 查询对象
        /// </summary>
        ObjectQuery ObjectQuery
        {
            // Untyped Entity Framework query. Both Fetch overloads default sort to null, so
            // callers may omit ordering. The projection overload returns a query of DbDataRecord
            // rows, not entities.
            get;
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="builder">查询的条件</param>
        /// <param name="sort">排序规则</param>
        ObjectResult Fetch(IParamBuilder builder, SortDescriptionCollection sort = null);

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="projection">映射的列,如p.Name,p.Id</param>
        /// <param name="builder">查询的条件</param>
        /// <param name="sort">排序规则</param>
        ObjectQuery<DbDataRecord> Fetch(string projection, IParamBuilder builder, SortDescriptionCollection sort = null);
    }
}
