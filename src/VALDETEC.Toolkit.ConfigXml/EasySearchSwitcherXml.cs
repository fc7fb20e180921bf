/*
 * Maps configuration version strings to the XML classes that read easy-search settings, falling
 * back to "1.0" when no version is given.
 */
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.ConfigXml
{
    sealed class EasySearchSwitcherXml : XmlVersionSwitcher
    {
        public EasySearchSwitcherXml()
            : base(true)
        {
            this.DefaultVersion = "1.0";
            this.Add("3.0", typeof(EasySearchV3Xml));
            this.Add("3.0H", typeof(EasySearchV3HttpXml));
        }

    }
}
