/*
 * Registration attribute for code table plug-ins, which also carries whether the table should be
 * cached.
 */
using System;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 代码表插件的注册特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CodeTableAttribute : BasePlugInAttribute
    {
        public CodeTableAttribute(string regName)
            : base(regName)
        {
        }

        /// <summary>
        /// Passes the config item to the base constructor and copies its UseCache flag, so the XML
        /// UseCache attribute controls caching.
        /// </summary>
        public CodeTableAttribute(BasePlugInConfigItem item)
            : base(item)
        {
            UseCache = item.UseCache;
        }

        /// <summary>
        /// 是否缓存代码表
        /// </summary>
        public bool UseCache { get; set; }
    }
}
