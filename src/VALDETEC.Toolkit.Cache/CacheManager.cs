/*
 * Process-wide cache, keyed first by a creator's CacheName and then by its transformed key.
 * GetItem holds one lock over the whole store map while it works. It creates the store for a name
 * the first time that name is seen. It calls the creator only when the key is missing, so each
 * name and key pair is built once and kept for the life of the process.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 缓存的管理器
    /// </summary>
    public static class CacheManager
    {
        private static readonly Dictionary<string, Dictionary<string, object>> fStores = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// 取得缓存项，没有时由creator创建并缓存
        /// </summary>
        public static T GetItem<T>(string key, ICacheItemCreator<T> creator, params object[] args)
        {
            TkDebug.AssertArgumentNull(creator, "creator", null);
            lock (fStores)
            {
                Dictionary<string, object> store;
                if (!fStores.TryGetValue(creator.CacheName, out store))
                {
                    store = new Dictionary<string, object>();
                    fStores.Add(creator.CacheName, store);
                }
                string cacheKey = creator.TransformCacheKey(key);
                object item;
                if (!store.TryGetValue(cacheKey, out item))
                {
                    // If Create throws, nothing is stored and a later call tries again. Create
                    // receives the original key, not the transformed one.
                    item = creator.Create(key, args);
                    store.Add(cacheKey, item);
                }
                // Throws InvalidCastException if an item of another type was cached under the same
                // name and key.
                return (T)item;
            }
        }
    }
}
