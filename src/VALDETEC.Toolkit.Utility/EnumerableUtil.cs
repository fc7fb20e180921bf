/*
 * Gives the first item of a non-generic sequence, or null when it is empty, enumerating only one
 * step.
 */
using System.Collections;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// 枚举的工具类
    /// </summary>
    public static class EnumerableUtil
    {
        /// <summary>
        /// 取得第一项，没有时返回null
        /// </summary>
        public static object First(IEnumerable enumerable)
        {
            foreach (object item in enumerable)
                return item;
            return null;
        }
    }
}
