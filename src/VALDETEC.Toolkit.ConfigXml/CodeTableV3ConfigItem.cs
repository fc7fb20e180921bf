/*
 * Configuration for a database code table, read from a DbCodeTable element. It holds the table,
 * code, name and active columns, an optional filter and ordering, and extra Field elements. These
 * match the settings that DbCodeTable exposes for building its SELECT.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 数据库代码表的配置
    /// </summary>
    public class CodeTableV3ConfigItem : BasePlugInConfigItem
    {
        [XmlAttribute]
        public string TableName { get; set; }

        [XmlAttribute]
        public string CodeField { get; set; }

        [XmlAttribute]
        public string NameField { get; set; }

        [XmlAttribute]
        public string ActiveField { get; set; }

        [XmlAttribute]
        public string FilterSql { get; set; }

        [XmlAttribute]
        public string OrderBy { get; set; }

        /// <summary>
        /// Each Field child element becomes one FieldItem naming an extra column.
        /// </summary>
        [ObjectXmlElement(LocalName = "Field", ObjectType = typeof(FieldItem), IsMultiple = true)]
        public IEnumerable<FieldItem> OtherFields { get; set; }

        /// <summary>
        /// 缓存依赖，不从Xml读取
        /// </summary>
        public object CacheDependency { get; set; }
    }
}
