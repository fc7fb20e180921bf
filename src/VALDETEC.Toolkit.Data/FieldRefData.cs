/*
 * Resolves, per entity type, all of that type's FieldRefAttribute declarations into
 * FieldRefElement objects. The cache creator builds each FieldRefData from the Type passed in its
 * arguments. All resolution happens in the constructor, so a declaration that names a missing
 * property fails when the item is first created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALDETEC.Toolkit.Cache;
using System.Reflection;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 缓存字段参照数据。
    /// </summary>
    [AlwaysCache]
    public sealed class FieldRefData
    {
        /// <summary>
        /// 使用指定的数据实体类型初始化 FieldRefData 类的新实例。
        /// </summary>
        /// <param name="type">拥有参照关系的数据实体类型。</param>
        public FieldRefData(Type type)
        {
            // This overload also returns attributes inherited from base classes, and the order in
            // which attributes are returned is not guaranteed.
            var attributes = Attribute.GetCustomAttributes(type, typeof(FieldRefAttribute));
            fRefFields = new List<FieldRefElement>(attributes.Length);
            foreach (var item in attributes)
            {
                var attribute = (FieldRefAttribute)item;
                var element = FieldRefElement.CreateRefElement(type, attribute);
                fRefFields.Add(element);
            }
        }
        /// <summary>
        /// 获取是否拥有参照关系。
        /// </summary>
        public bool HasFields
        {
            get
            {
                // HasFields is false when the type declares no FieldRefAttribute, which is cheaper
                // for callers than enumerating RefFields.
                return fRefFields.Count > 0;
            }
        }

        /// <summary>
        /// 获取参照关系。
        /// </summary>
        public IEnumerable<FieldRefElement> RefFields
        {
            get
            {
                return fRefFields;
            }
        }
        private readonly List<FieldRefElement> fRefFields;
    }

    /// <summary>
    /// FieldRefData缓存项的Creator。
    /// </summary>
    public sealed class FieldRefDataCacheCreator : BaseCacheItemCreator<FieldRefData>
    {
        private FieldRefDataCacheCreator()
            : base(REG_NAME)
        {
        }

        /// <summary>
        /// 创建指定类型的字段参照数据。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="args">创建参数，其中包含拥有参照关系的数据实体类型。</param>
        /// <returns>字段参照数据。</returns>
        public override FieldRefData Create(string key, params object[] args)
        {
            // The Type argument is taken from args; the cache key string plays no part in building
            // the item.
            Type type = ObjectUtil.QueryObject<Type>(args);
            return new FieldRefData(type);
        }

        /// <summary>
        /// 获取创建FieldRefData缓存项的Creator。
        /// </summary>
        public static readonly ICacheItemCreator<FieldRefData> Creator = new FieldRefDataCacheCreator();

        private const string REG_NAME = "_FieldRefData";
    }
}
