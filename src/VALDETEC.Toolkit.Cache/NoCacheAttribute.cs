/*
 * Marker attribute flagging a class as not cached, with one shared Attribute instance for reuse.
 */
using System;

namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 不缓存
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class NoCacheAttribute : CacheDependencyAttribute
    {
        public static readonly NoCacheAttribute Attribute = new NoCacheAttribute();
    }
}
