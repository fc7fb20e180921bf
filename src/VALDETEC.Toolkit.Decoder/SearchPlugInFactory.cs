/*
 * Plug-in factory for search methods, registered under REG_NAME, with SearchAttribute and ISearch
 * named in its CodePlugIn attribute.
 */
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 检索方式的插件工厂
    /// </summary>
    [CodePlugIn("Search", typeof(SearchAttribute), typeof(ISearch))]
    public class SearchPlugInFactory : PlugInFactory
    {
        public const string REG_NAME = "Search";

        public SearchPlugInFactory()
            : base(REG_NAME, "检索方式的插件工厂")
        {
        }
    }
}
