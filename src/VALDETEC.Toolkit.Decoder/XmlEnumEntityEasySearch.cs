/*
 * Enum easy-search created from configuration, with its registration name, author, date and
 * description taken from the configuration item. Its enum type is loaded from the item's XAML
 * text.
 */
using System;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Decoder
{
    [XmlBaseClass(XmlEnumEntityEasySearch.BASE_CLASS)]
    [AlwaysCache]
    [CacheInstance]
    internal class XmlEnumEntityEasySearch : EnumEntityEasySearch
    {
        internal const String BASE_CLASS = "EnumEntitySearch";
        private readonly EntityEasySearchAttribute fAttribute;

        public XmlEnumEntityEasySearch(EnumSearchConfigItem config)
        {
            fAttribute = new EntityEasySearchAttribute(config.RegName) { Author = config.Author, CreateDate = config.CreateDate, Description = config.Description };
            // The "as" cast yields null when the XAML does not produce a Type. The EnumType setter
            // then rejects that null through its assertion.
            EnumType = XamlUtil.LoadXaml(config.XamlType) as Type;
        }

        public override EntityEasySearchAttribute Attribute { get { return fAttribute; } }
    }
}
