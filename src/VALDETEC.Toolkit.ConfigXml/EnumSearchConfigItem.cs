using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 枚举EasySearch的配置
    /// </summary>
    public class EnumSearchConfigItem : BasePlugInConfigItem
    {
        /// <summary>
        /// 枚举类型的Xaml，如&lt;x:Type ... /&gt;
        /// </summary>
        [XmlAttribute]
        public string XamlType { get; set; }
    }
}
