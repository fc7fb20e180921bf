/*
 * Holds the application-wide state that other toolkit code reaches through the static Current
 * property: the configuration directory, the error log, the logged-in user, the plug-in factory
 * manager and a per-name cache of entity container settings. A subclass is constructed once by the
 * application. Current is assigned before the PlugInFactoryManager is built, so anything reached
 * through Current while the manager is being built already finds this instance and its ConfigPath.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Right;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 应用程序的全局变量，由应用程序创建一次
    /// </summary>
    public abstract class AbstractGlobalVariable
    {
        /// <summary>
        /// Entity container settings keyed by name. Every access locks on this dictionary itself.
        /// </summary>
        private readonly Dictionary<string, EntityConfigItem> fEntityConfigs;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="configPath">配置文件所在的目录</param>
        protected AbstractGlobalVariable(string configPath)
        {
            ConfigPath = configPath;
            fEntityConfigs = new Dictionary<string, EntityConfigItem>();
            ErrorLog = new ErrorLog();
            // Each new instance replaces Current, so the instance constructed last is the one that
            // static lookups see.
            Current = this;
            InternalPlugInFactoryManager = new PlugInFactoryManager();
        }

        /// <summary>
        /// 当前的全局变量
        /// </summary>
        public static AbstractGlobalVariable Current { get; private set; }

        /// <summary>
        /// 配置文件所在的目录
        /// </summary>
        public string ConfigPath { get; private set; }

        /// <summary>
        /// 错误日志
        /// </summary>
        public ErrorLog ErrorLog { get; private set; }

        /// <summary>
        /// 插件工厂的管理器
        /// </summary>
        public PlugInFactoryManager InternalPlugInFactoryManager { get; private set; }

        /// <summary>
        /// 当前登录的用户
        /// </summary>
        public UserInfo UserInfo { get; set; }

        /// <summary>
        /// 取得实体容器的配置
        /// </summary>
        public EntityConfigItem GetInternalEntityConfig(string name)
        {
            // Get-or-add under the lock, so concurrent callers asking for the same name receive
            // the same EntityConfigItem. A name not seen before creates and stores its item on the
            // first request, and a null name makes the dictionary throw ArgumentNullException.
            lock (fEntityConfigs)
            {
                EntityConfigItem item;
                if (!fEntityConfigs.TryGetValue(name, out item))
                {
                    item = new EntityConfigItem(name);
                    fEntityConfigs.Add(name, item);
                }
                return item;
            }
        }
    }
}
