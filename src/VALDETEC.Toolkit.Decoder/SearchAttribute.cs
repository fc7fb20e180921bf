/*
 * Registration attribute for search-method plug-ins; it takes only a registration name and has no
 * cache flag.
 */
using System;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 检索方式插件的注册特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class SearchAttribute : BasePlugInAttribute
    {
        public SearchAttribute(string regName)
            : base(regName)
        {
        }
    }
}
