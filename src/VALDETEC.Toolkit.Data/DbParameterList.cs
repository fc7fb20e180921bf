/*
 * Ordered list of query parameters that grows only by appending, either a whole other list or any
 * sequence, and exposes its count and contents; field names are not checked for duplicates.
 */
using System.Collections.Generic;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 查询条件的参数列表
    /// </summary>
    public class DbParameterList
    {
        private readonly List<DbParameter> fList;

        public DbParameterList()
        {
            fList = new List<DbParameter>();
        }

        /// <summary>
        /// 参数的个数
        /// </summary>
        public int Count
        {
            get
            {
                return fList.Count;
            }
        }

        /// <summary>
        /// 所有参数
        /// </summary>
        public IEnumerable<DbParameter> List
        {
            get
            {
                // Returns the inner list itself, not a copy, so enumerating it while parameters
                // are added throws.
                return fList;
            }
        }

        /// <summary>
        /// 加入另一个列表的所有参数
        /// </summary>
        public void Add(DbParameterList list)
        {
            fList.AddRange(list.fList);
        }

        /// <summary>
        /// 加入参数
        /// </summary>
        public void AddRange(IEnumerable<DbParameter> parameters)
        {
            fList.AddRange(parameters);
        }
    }
}
