/*
 * Config file root; each HttpCodeTable child element loads as one CodeTableV3HttpConfigItem into
 * Items.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// Http代码表的配置文件
    /// </summary>
    public class CodeTableV3HttpXml : ToolkitConfigXml
    {
        [ObjectXmlElement(LocalName = "HttpCodeTable", ObjectType = typeof(CodeTableV3HttpConfigItem), IsMultiple = true)]
        public IEnumerable<CodeTableV3HttpConfigItem> Items { get; set; }
    }
}
