/*
 * Plug-in factory for code tables, registered under REG_NAME, with CodeTableAttribute and
 * CodeTable named in its CodePlugIn attribute.
 */
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 代码表的插件工厂
    /// </summary>
    [CodePlugIn("CodeTable", typeof(CodeTableAttribute), typeof(CodeTable))]
    public class CodeTablePlugInFactory : PlugInFactory
    {
        public const string REG_NAME = "CodeTable";

        /// <summary>
        /// Xml路径
        /// </summary>
        public const string XML_PATH = "CodeTable";

        public CodeTablePlugInFactory()
            : base(REG_NAME, "代码表的插件工厂")
        {
        }

        /// <summary>
        /// Supplies a CodeTableSwitcherXml as this factory's XmlVersionSwitcher.
        /// </summary>
        protected override XmlVersionSwitcher CreateSwitcher()
        {
            return new CodeTableSwitcherXml();
        }
    }
}
