/*
 * Caches one default-constructed instance of a type inside a DummyObject. The creator takes a Type
 * from its arguments, creates an instance of it, and returns it wrapped in the DummyObject, which
 * is marked AlwaysCache.
 */
using System;

namespace VALDETEC.Toolkit.Data
{
    [VALDETEC.Toolkit.Cache.AlwaysCache]
    class DummyObject
    {
        public object Dummy
        {
            get;
            set;
        }
    }

    class DummyObjectCacheCreator : VALDETEC.Toolkit.Cache.BaseCacheItemCreator<DummyObject>
    {
        const string REG_NAME = "_Dummy_Object";

        /// <summary>
        /// A single shared creator, registered under REG_NAME, serves every cache lookup for
        /// DummyObject items.
        /// </summary>
        public static readonly VALDETEC.Toolkit.Cache.ICacheItemCreator<DummyObject> Creator = new DummyObjectCacheCreator();
        DummyObjectCacheCreator()
            : base(REG_NAME)
        { }
        

        public override DummyObject Create(string key, params object[] args)
        {
            // The Type is picked out of args, and ObjectUtil.CreateObject builds the instance from
            // it.
            Type type = VALDETEC.Toolkit.Utility.ObjectUtil.QueryObject<Type>(args);
            return new DummyObject
            {
                Dummy = VALDETEC.Toolkit.Utility.ObjectUtil.CreateObject(type),
            };
        }
    }
}
