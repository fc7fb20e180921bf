/*
 * XML attributes shared by plug-in configuration entries. RegName names the plug-in, and UseCache
 * is copied by the CodeTableAttribute and EasySearchAttribute constructors that take an item.
 */
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// Xml插件配置项的基类
    /// </summary>
    public abstract class BasePlugInConfigItem
    {
        [XmlAttribute]
        public string RegName { get; set; }

        [XmlAttribute]
        public string Author { get; set; }

        [XmlAttribute]
        public string CreateDate { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public bool UseCache { get; set; }
    }
}
