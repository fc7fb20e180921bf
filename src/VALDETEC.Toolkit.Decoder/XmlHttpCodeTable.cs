/*
 * Code table served over HTTP and built from a configuration item, which supplies the host, the
 * remote name, whether data is zipped, and the attribute.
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
    [XmlBaseClass(XmlHttpCodeTable.BASE_CLASS)]
    sealed class XmlHttpCodeTable : HttpCodeTable
    {
        internal const String BASE_CLASS = "HttpCodeTable";

        private CodeTableAttribute fAttribute;
        private CacheDependencyAttribute fDependencyAttribute;

        /// <summary>
        /// 静态代码表构造函数
        /// </summary>
        public XmlHttpCodeTable(CodeTableV3HttpConfigItem item)
        {
            BaseHost = item.BaseHost;
            RemoteName = item.GetRemoteName();
            IsZiped = item.IsZiped;
            fAttribute = new CodeTableAttribute(item);
            // Caching is forced on whatever the configuration says.
            fAttribute.UseCache = true;
            // With no dependency configured, the forced true flag gives the always-cache
            // attribute.
            fDependencyAttribute = XmlDbCodeTable.CreateDependencyAttribute(item.CacheDependency, true);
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
