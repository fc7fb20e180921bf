/*
 * Marker attribute flagging a class as always cached, with one shared instance for reuse.
 */
using System;

namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 总是缓存
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class AlwaysCacheAttribute : CacheDependencyAttribute
    {
        /// <summary>
        /// Returned by CodeTableDbEasySearch.DependencyAttribute.
        /// </summary>
        public static readonly AlwaysCacheAttribute Attribute = new AlwaysCacheAttribute();
    }
}
