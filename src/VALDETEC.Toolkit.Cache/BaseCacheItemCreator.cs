/*
 * Base class for cache item creators used with CacheManager.GetItem. The registration name passed
 * to the constructor becomes CacheName, which selects the cache store. Keys are used unchanged and
 * ForceCache is always false. Subclasses supply only Create, which builds an item when the cache
 * has none for a key.
 */
namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 缓存项创建者的基类
    /// </summary>
    public abstract class BaseCacheItemCreator<T> : ICacheItemCreator<T>
    {
        private readonly string fRegName;
        private readonly ICacheCreator fCreator;

        protected BaseCacheItemCreator(string regName)
        {
            fRegName = regName;
            fCreator = new SimpleCacheCreator();
        }

        public ICacheCreator CacheCreator
        {
            get
            {
                return fCreator;
            }
        }

        public string CacheName
        {
            get
            {
                return fRegName;
            }
        }

        public bool ForceCache
        {
            get
            {
                return false;
            }
        }

        public abstract T Create(string key, params object[] args);

        /// <summary>
        /// Identity mapping, so the caller's key is also the store key.
        /// </summary>
        public string TransformCacheKey(string key)
        {
            return key;
        }
    }
}
