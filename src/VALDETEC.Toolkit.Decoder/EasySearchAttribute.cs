/*
 * Registration attribute for EasySearch plug-ins, which also carries whether search results are
 * cached.
 */
using System;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// EasySearch插件的注册特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class EasySearchAttribute : BasePlugInAttribute
    {
        public EasySearchAttribute(string regName)
            : base(regName)
        {
        }

        /// <summary>
        /// Passes the config item to the base constructor and copies its UseCache flag, so the XML
        /// UseCache attribute controls caching.
        /// </summary>
        public EasySearchAttribute(BasePlugInConfigItem item)
            : base(item)
        {
            UseCache = item.UseCache;
        }

        /// <summary>
        /// 是否缓存检索结果
        /// </summary>
        public bool UseCache { get; set; }
    }
}
