/*
 * One extra column, named by the FieldName XML attribute.
 */
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 其他字段的配置
    /// </summary>
    public class FieldItem
    {
        [XmlAttribute]
        public string FieldName { get; set; }
    }
}
