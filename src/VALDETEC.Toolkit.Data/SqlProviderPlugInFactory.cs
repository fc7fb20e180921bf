/*
 * Plug-in factory whose registration name is REG_NAME, SqlProvider, passed to the PlugInFactory
 * base with a description.
 */
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// SQL提供者的插件工厂
    /// </summary>
    public class SqlProviderPlugInFactory : PlugInFactory
    {
        public const string REG_NAME = "SqlProvider";

        public SqlProviderPlugInFactory()
            : base(REG_NAME, "SQL提供者的插件工厂")
        {
        }
    }
}
