/*
 * Configuration for a database-backed EasySearch. The XML attributes describe the table and its
 * code, name, pinyin, info and active columns, along with the ordering, result count, filter,
 * output fields and search method. The tree, data-right and cache-dependency settings are assigned
 * in code afterwards.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 数据库EasySearch的配置
    /// </summary>
    public class EasySearchV3ConfigItem : BasePlugInConfigItem
    {
        [XmlAttribute]
        public string TableName { get; set; }

        [XmlAttribute]
        public string CodeField { get; set; }

        [XmlAttribute]
        public string NameField { get; set; }

        /// <summary>
        /// Pinyin column; EasySearchUtil.ParseSearchValue picks SearchField.PY for input made only
        /// of letters.
        /// </summary>
        [XmlAttribute]
        public string PYField { get; set; }

        [XmlAttribute]
        public string InfoField { get; set; }

        [XmlAttribute]
        public string ActiveField { get; set; }

        [XmlAttribute]
        public string OrderBy { get; set; }

        /// <summary>
        /// Maximum number of rows to return; compare EasySearch.DefaultTopCount, which is 20.
        /// </summary>
        [XmlAttribute]
        public int TopCount { get; set; }

        [XmlAttribute]
        public string FilterSql { get; set; }

        [XmlAttribute]
        public string OutputFields { get; set; }

        [XmlAttribute]
        public string Search { get; set; }

        /// <summary>
        /// Each Field child element becomes one FieldItem naming an extra output column.
        /// </summary>
        [ObjectXmlElement(LocalName = "Field", ObjectType = typeof(FieldItem), IsMultiple = true)]
        public IEnumerable<FieldItem> OtherFields { get; set; }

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
    }
}
