using System;

namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 缓存插件的实例
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class CacheInstanceAttribute : Attribute
    {
    }
}
