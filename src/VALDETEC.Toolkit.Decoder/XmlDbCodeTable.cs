/*
 * Builds a database code table from a code-table configuration item. The table, code and name
 * columns go to the base constructor. Active field, filter, ordering and extra fields are copied
 * from the item. The code-table attribute and its cache dependency are built from the item's cache
 * settings. CreateDependencyAttribute is shared with the other configuration-built searches and
 * code tables.
 */
using System;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 本地代码类
    /// </summary>
    [CacheInstance]
    [AlwaysCache]
    [XmlBaseClass(XmlDbCodeTable.BASE_CLASS)]
    sealed class XmlDbCodeTable : DbCodeTable
    {
        /// <summary>
        /// Base-class name this type is registered under for configuration.
        /// </summary>
        internal const String BASE_CLASS = "DbCodeTable";

        private CodeTableAttribute fAttribute;
        private CacheDependencyAttribute fDependencyAttribute;
        /// <summary>
        /// 静态代码表构造函数
        /// </summary>
        public XmlDbCodeTable(CodeTableV3ConfigItem item)
            : base(item.TableName, item.CodeField, item.NameField)
        {
            fAttribute = new CodeTableAttribute(item);
            fAttribute.UseCache = item.UseCache;
            // The dependency is worked out once, when the table is built, and is fixed from then
            // on.
            fDependencyAttribute = CreateDependencyAttribute(item.CacheDependency, item.UseCache);
            ActiveField = item.ActiveField;
            FilterSql = item.FilterSql;
            OrderBy = item.OrderBy;
            // Extra fields are added in configuration order.
            foreach (FieldItem fieldItem in item.OtherFields)
            {
                AddOtherField(fieldItem);
            }
        }

        /// <summary>
        /// 根据配置创建需要的依赖对象
        /// </summary>
        public static CacheDependencyAttribute CreateDependencyAttribute(Object cacheDependency, Boolean useCache)
        {
            // With no dependency configured, UseCache picks the outcome: true gives the
            // always-cache attribute and false gives the no-cache attribute.
            if (cacheDependency == null)
            {
                return useCache ? AlwaysCacheAttribute.Attribute : (CacheDependencyAttribute)NoCacheAttribute.Attribute;
            }
            // A configured dependency must convert to a creator of CacheDependencyAttribute. Each
            // call builds a new attribute from it.
            return cacheDependency.Convert<IConfigCreator<CacheDependencyAttribute>>().CreateObject();
        }

        /// <summary>
        /// 代码表的名字
        /// </summary>
        public override CodeTableAttribute Attribute { get { return fAttribute; } }

        ///<summary>
        /// 缓存依赖
        /// </summary>
        public override CacheDependencyAttribute DependencyAttribute { get { return fDependencyAttribute; } }
    }
}
