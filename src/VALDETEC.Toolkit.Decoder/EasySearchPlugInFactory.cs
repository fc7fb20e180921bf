/*
 * Plug-in factory for EasySearch, registered under REG_NAME, with EasySearchAttribute and
 * EasySearch named in its CodePlugIn attribute.
 */
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// EasySearch的插件工厂
    /// </summary>
    [CodePlugIn("EasySearch", typeof(EasySearchAttribute), typeof(EasySearch))]
    public class EasySearchPlugInFactory : PlugInFactory
    {
        public const string REG_NAME = "EasySearch";

        /// <summary>
        /// Xml路径
        /// </summary>
        public const string XML_PATH = "EasySearch";

        public EasySearchPlugInFactory()
            : base(REG_NAME, "EasySearch的插件工厂")
        {
        }

        /// <summary>
        /// Supplies an EasySearchSwitcherXml as this factory's XmlVersionSwitcher.
        /// </summary>
        protected override XmlVersionSwitcher CreateSwitcher()
        {
            return new EasySearchSwitcherXml();
        }
    }
}
