/*
 * Easy-search served over HTTP and built from a configuration item. The remote name goes to the
 * base class, then the host, active field, output fields, zip flag, tree settings, search strategy
 * and data rights are copied from the item. Caching is always enabled.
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
    [CacheInstance]
    [AlwaysCache]
    [XmlBaseClass(XmlHttpEasySearch.BASE_CLASS)]
    sealed class XmlHttpEasySearch : HttpEasySearch
    {
        internal const String BASE_CLASS = "HttpEasySearch";

        private EasySearchAttribute fAttribute;

        private CacheDependencyAttribute fDependencyAttribute;

        /// <summary>
        /// 构造函数
        /// </summary>
        public XmlHttpEasySearch(EasySearchV3HttpConfigItem item)
            : base(item.GetRemoteName())
        {
            BaseHost = item.BaseHost;
            ActiveField = item.ActiveField;
            OutputFields = item.OutputFields;
            IsZiped = item.IsZiped;
            if (item.TreeConfig != null)
            {
                // The tree creator gets this instance before the attribute and dependency are
                // assigned.
                TreeCreator = item.TreeConfig.CreateObject(this);
            }
            if (!String.IsNullOrEmpty(item.Search))
            {
                // The configured strategy is kept only if it implements ILinqSearch. Otherwise the
                // "as" cast stores null in LinqSearch.
                LinqSearch = XmlDbEasySearch.CreateSearch(item.Search) as ILinqSearch;
            }
            // Data rights are set up from configuration, even though DataRight below returns null.
            DataRightConfigItem.SetRightConfig(this, item.DataRight);

            // UseCache is forced to true, whatever the item's own cache setting is.
            fAttribute = new EasySearchAttribute(item) { UseCache = true };
            // Forcing true means a missing dependency configuration gives the always-cache
            // attribute, never no-cache.
            fDependencyAttribute = XmlDbCodeTable.CreateDependencyAttribute(item.CacheDependency, true);
        }

        /// <summary>
        /// EasySearch特性
        /// </summary>
        public override EasySearchAttribute Attribute { get { return fAttribute; } }

        /// <summary>
        /// 缓存依赖
        /// </summary>
        public override CacheDependencyAttribute DependencyAttribute { get { return fDependencyAttribute; } }

        /// <summary>
        /// 用户权限
        /// </summary>
        protected override IDataRight DataRight { get { return null; } }
        
        /// <summary>
        /// No user context is linked to remote searches.
        /// </summary>
        protected override UserInfo Info { get { return null; } }
    }
}
