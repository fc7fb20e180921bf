/*
 * Database code-table easy-search configured from an item that only names a table. The constructor
 * copies the item's limits, filter, output fields, tree settings, extra fields, search strategy
 * and data-right setup onto the instance. The easy-search attribute and its cache dependency are
 * then built from the item's cache settings. Data right and user info are always null here.
 */
using System;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Right;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 静态代码表搜索配置器，不调用远程服务器，
    /// 主要是用于无法访问公共代码数据库时的配置
    /// </summary>
    [CacheInstance]
    [AlwaysCache]
    [XmlBaseClass(XmlDbCodeTableEasySearch.BASE_CLASS)]
    sealed class XmlDbCodeTableEasySearch : CodeTableDbEasySearch
    {
        internal const String BASE_CLASS = "CodeTableEasySearch";
        private EasySearchAttribute fAttribute;
        private CacheDependencyAttribute fDependencyAttribute;

        /// <summary>
        /// Xml静态代码表构造函数
        /// </summary>
        public XmlDbCodeTableEasySearch(EasySearchV3ConfigItem item)
            : base(item.TableName)
        {
            // A TopCount of 0 in the configuration means "not set", and the base class's default
            // limit stays in place.
            if (item.TopCount != 0)
            {
                TopCount = item.TopCount;
            }

            FilterSql = item.FilterSql;
            OutputFields = item.OutputFields;
            if (item.TreeConfig != null)
            {
                // The tree creator is given this object while the constructor is still running, so
                // only the properties assigned above are set at that point.
                TreeCreator = item.TreeConfig.CreateObject(this);
            }
            if (item.OtherFields != null)
            {
                AddOtherFields(item.OtherFields);
            }
            if (!String.IsNullOrEmpty(item.Search))
            {
                // A configured search name is resolved through the shared Search plugin factory,
                // replacing the default strategy.
                Search = XmlDbEasySearch.CreateSearch(item.Search);
            }
            // Data-right settings are applied before the attribute is built.
            DataRightConfigItem.SetRightConfig(this, item.DataRight);

            fAttribute = new EasySearchAttribute(item);
            fAttribute.UseCache = item.UseCache;
            // The dependency uses the same rules as configuration-built code tables: none
            // configured means always-cache or no-cache, depending on UseCache.
            fDependencyAttribute = XmlDbCodeTable.CreateDependencyAttribute(item.CacheDependency, item.UseCache);

        }

        /// <summary>
        /// 用户权限
        /// </summary>
        protected override IDataRight DataRight { get { return null; } }

        /// <summary>
        /// No user is linked to this search, matching the null data right above.
        /// </summary>
        protected override UserInfo Info { get { return null; } }

        /// <summary>
        /// CodeTable的特性
        /// </summary>
        public override EasySearchAttribute Attribute { get { return fAttribute; } }

        ///<summary>
        /// 缓存依赖
        /// </summary>
        public override CacheDependencyAttribute DependencyAttribute { get { return fDependencyAttribute; } }
    }
}
