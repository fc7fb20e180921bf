/*
 * Tells the cache layer how to build EntityTypeData: entries live under the cache name
 * _EntityType, keys are used unchanged, and Create builds the data from a Type passed among the
 * extra arguments. One shared instance is exposed through Creator, and the private constructor
 * keeps it the only one.
 */
using System;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    internal class EntityTypeCacheCreator : ICacheItemCreator<EntityTypeData>
    {
        public static readonly ICacheItemCreator<EntityTypeData> Creator = new EntityTypeCacheCreator();

        internal static readonly string RegName = "_EntityType";

        private readonly ICacheCreator fCreator;

        private EntityTypeCacheCreator()
        {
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
                return RegName;
            }
        }

        public EntityTypeData Create(string key, params object[] args)
        {
            // The key only labels the entry; the Type must come through args, and the assertion
            // message names the key when it is missing.
            Type type = ObjectUtil.QueryObject<Type>(args);
            TkDebug.AssertNotNull(type, string.Format(ObjectUtil.SysCulture, "传入的Key为{0}时，没有传入对应的Type类型", key), this);
            return new EntityTypeData(type);
        }

        public bool ForceCache
        {
            get
            {
                return false;
            }
        }

        public string TransformCacheKey(string key)
        {
            return key;
        }
    }
}
