using System;

namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 缓存依赖的特性
    /// </summary>
    public abstract class CacheDependencyAttribute : Attribute
    {
    }
}
