/*
 * Config file root; each HttpEasySearch child element loads as one EasySearchV3HttpConfigItem into
 * Items.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// Http EasySearch的配置文件
    /// </summary>
    public class EasySearchV3HttpXml : ToolkitConfigXml
    {
        [ObjectXmlElement(LocalName = "HttpEasySearch", ObjectType = typeof(EasySearchV3HttpConfigItem), IsMultiple = true)]
        public IEnumerable<EasySearchV3HttpConfigItem> Items { get; set; }
    }
}
