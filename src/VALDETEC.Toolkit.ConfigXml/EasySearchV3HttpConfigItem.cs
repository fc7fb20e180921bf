/*
 * Configuration for an EasySearch served over HTTP. The base host, optional remote name, active
 * and output fields, gzip flag and search method come from XML. The tree, data-right and
 * cache-dependency settings are set in code.
 */
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// Http EasySearch的配置
    /// </summary>
    public class EasySearchV3HttpConfigItem : BasePlugInConfigItem
    {
        [XmlAttribute]
        public string BaseHost { get; set; }

        [XmlAttribute]
        public string RemoteName { get; set; }

        [XmlAttribute]
        public string ActiveField { get; set; }

        [XmlAttribute]
        public string OutputFields { get; set; }

        [XmlAttribute]
        public bool IsZiped { get; set; }

        [XmlAttribute]
        public string Search { get; set; }

        /// <summary>
        /// 树的配置，不从Xml读取
        /// </summary>
        public IConfigCreator<object> TreeConfig { get; set; }

        /// <summary>
        /// 数据权限，不从Xml读取
        /// </summary>
        public DataRightConfigItem DataRight { get; set; }

        /// <summary>
        /// 缓存依赖，不从Xml读取
        /// </summary>
        public object CacheDependency { get; set; }

        /// <summary>
        /// 远程的名称，没有配置时为注册名
        /// </summary>
        public string GetRemoteName()
        {
            // Uses RegName when RemoteName is null or empty, the same rule as
            // CodeTableV3HttpConfigItem.GetRemoteName.
            return string.IsNullOrEmpty(RemoteName) ? RegName : RemoteName;
        }
    }
}
