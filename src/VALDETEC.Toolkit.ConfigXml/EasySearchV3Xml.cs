/*
 * Config file root holding two lists of the same item type, one from EasySearch elements and one
 * from CodeTableEasySearch elements.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 数据库EasySearch的配置文件
    /// </summary>
    public class EasySearchV3Xml : ToolkitConfigXml
    {
        [ObjectXmlElement(LocalName = "EasySearch", ObjectType = typeof(EasySearchV3ConfigItem), IsMultiple = true)]
        public IEnumerable<EasySearchV3ConfigItem> EasySearches { get; set; }

        /// <summary>
        /// Same item type as EasySearches; only the XML element name separates the two lists.
        /// </summary>
        [ObjectXmlElement(LocalName = "CodeTableEasySearch", ObjectType = typeof(EasySearchV3ConfigItem), IsMultiple = true)]
        public IEnumerable<EasySearchV3ConfigItem> CodeTableEasySearches { get; set; }
    }
}
