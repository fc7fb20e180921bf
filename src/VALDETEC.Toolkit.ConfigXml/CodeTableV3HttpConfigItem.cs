/*
 * Configuration for a code table fetched over HTTP: the server base address, an optional remote
 * name, and whether the response is gzip-compressed.
 */
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// Http代码表的配置
    /// </summary>
    public class CodeTableV3HttpConfigItem : BasePlugInConfigItem
    {
        [XmlAttribute]
        public string BaseHost { get; set; }

        [XmlAttribute]
        public string RemoteName { get; set; }

        [XmlAttribute]
        public bool IsZiped { get; set; }

        /// <summary>
        /// 缓存依赖，不从Xml读取
        /// </summary>
        public object CacheDependency { get; set; }

        /// <summary>
        /// 远程的代码表名，没有配置时为注册名
        /// </summary>
        public string GetRemoteName()
        {
            // Falls back to RegName when RemoteName is null or empty; e.g. RegName "Sex" with no
            // RemoteName gives "Sex".
            return string.IsNullOrEmpty(RemoteName) ? RegName : RemoteName;
        }
    }
}
