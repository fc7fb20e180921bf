/*
 * Database easy-search built from an easy-search configuration item. It maps the table, code and
 * name columns, and also the pinyin, info, active and ordering columns. It then copies the
 * optional limit, filter, output fields, tree settings, extra fields, search strategy and data
 * rights. Its static CreateSearch resolves search strategies by name for this class and the other
 * configuration-built searches.
 */
using System;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Right;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 本地EasySearch配置
    /// </summary>
    [AlwaysCache]
    [CacheInstance]
    [XmlBaseClass(XmlDbEasySearch.BASE_CLASS)]
    sealed class XmlDbEasySearch : DbEasySearch
    {
        internal const String BASE_CLASS = "EasySearch";

        private EasySearchAttribute fAttribute;

        private CacheDependencyAttribute fDependencyAttribute;

        /// <summary>
        /// 构造函数
        /// </summary>
        public XmlDbEasySearch(EasySearchV3ConfigItem item)
            : base(item.TableName, item.CodeField, item.NameField)
        {
            PYField = item.PYField;
            InfoField = item.InfoField;
            ActiveField = item.ActiveField;
            OrderBy = item.OrderBy;
            // Zero means the limit was not configured, and the base default stays.
            if (item.TopCount != 0)
            {
                TopCount = item.TopCount;
            }

            FilterSql = item.FilterSql;
            OutputFields = item.OutputFields;
            if (item.TreeConfig != null)
            {
                // The tree creator receives this instance while construction is still going on.
                TreeCreator = item.TreeConfig.CreateObject(this);
            }
            if (item.OtherFields != null)
            {
                AddOtherFields(item.OtherFields);
            }
            if (!String.IsNullOrEmpty(item.Search))
            {
                // Only a non-empty search name replaces the base class's default search strategy.
                Search = CreateSearch(item.Search);
            }
            // Data rights are set up from configuration, even though the DataRight property below
            // returns null.
            DataRightConfigItem.SetRightConfig(this, item.DataRight);

            // The cache flag is set on the attribute as it is created, so callers never see it
            // unset.
            fAttribute = new EasySearchAttribute(item) { UseCache = item.UseCache };
            fDependencyAttribute = XmlDbCodeTable.CreateDependencyAttribute(item.CacheDependency, item.UseCache);
        }

        /// <summary>
        /// Resolves a search strategy by registration name from the "Search" plugin factory.
        /// </summary>
        public static ISearch CreateSearch(String regName)
        {
            // Throws when the global variable is not ready, because the factory manager is reached
            // through it.
            TkDebug.ThrowIfNoGlobalVariable();
            SearchPlugInFactory factory = AbstractGlobalVariable.Current.InternalPlugInFactoryManager.GetPlugInFactory<SearchPlugInFactory>("Search");
            return factory.CreateInstance<ISearch>(regName);
        }

        /// <summary>
        /// 用户权限
        /// </summary>
        protected override IDataRight DataRight { get { return null; } }

        /// <summary>
        /// No user context is linked to this search.
        /// </summary>
        protected override UserInfo Info { get { return null; } }

        /// <summary>
        /// EasySearch特性
        /// </summary>
        public override EasySearchAttribute Attribute { get { return fAttribute; } }

        /// <summary>
        /// 缓存依赖
        /// </summary>
        public override CacheDependencyAttribute DependencyAttribute { get { return fDependencyAttribute; } }
    }
}
