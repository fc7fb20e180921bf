/*
 * Config file root; each DbCodeTable child element loads as one CodeTableV3ConfigItem into Items.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 数据库代码表的配置文件
    /// </summary>
    public class CodeTableV3Xml : ToolkitConfigXml
    {
        [ObjectXmlElement(LocalName = "DbCodeTable", ObjectType = typeof(CodeTableV3ConfigItem), IsMultiple = true)]
        public IEnumerable<CodeTableV3ConfigItem> Items { get; set; }
    }
}
