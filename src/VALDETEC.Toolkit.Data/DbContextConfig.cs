/*
 * Immutable holder of what a data context needs besides its connection: the entity container
 * configuration and the plug-in factories for database and SQL providers.
 */
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 数据上下文的配置
    /// </summary>
    public class DbContextConfig
    {
        /// <summary>
        /// Arguments are stored as given; none is checked for null.
        /// </summary>
        public DbContextConfig(EntityConfigItem config, DbProviderPlugInFactory dbFactory, SqlProviderPlugInFactory sqlFactory)
        {
            Config = config;
            DbFactory = dbFactory;
            SqlFactory = sqlFactory;
        }

        /// <summary>
        /// 实体容器的配置
        /// </summary>
        public EntityConfigItem Config { get; private set; }

        /// <summary>
        /// 数据库提供者的插件工厂
        /// </summary>
        public DbProviderPlugInFactory DbFactory { get; private set; }

        /// <summary>
        /// SQL提供者的插件工厂
        /// </summary>
        public SqlProviderPlugInFactory SqlFactory { get; private set; }
    }
}
