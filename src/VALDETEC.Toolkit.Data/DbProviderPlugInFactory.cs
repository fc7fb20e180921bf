/*
 * Plug-in factory whose registration name is REG_NAME, DbProvider, passed to the PlugInFactory
 * base with a description.
 */
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 数据库提供者的插件工厂
    /// </summary>
    public class DbProviderPlugInFactory : PlugInFactory
    {
        public const string REG_NAME = "DbProvider";

        public DbProviderPlugInFactory()
            : base(REG_NAME, "数据库提供者的插件工厂")
        {
        }
    }
}
