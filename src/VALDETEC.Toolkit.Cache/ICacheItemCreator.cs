/*
 * Contract that CacheManager.GetItem calls: CacheName picks the store, TransformCacheKey picks the
 * key, and Create builds missing items.
 */
namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 缓存项的创建者
    /// </summary>
    public interface ICacheItemCreator<T>
    {
        ICacheCreator CacheCreator { get; }

        string CacheName { get; }

        T Create(string key, params object[] args);

        bool ForceCache { get; }

        string TransformCacheKey(string key);
    }
}
