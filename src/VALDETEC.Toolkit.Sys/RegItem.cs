/*
 * Pairs a discovered plug-in class with the registration attribute found on it. PlugInFactory keys
 * it by that attribute's RegName and creates ObjType on request.
 */
using System;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 注册的代码插件
    /// </summary>
    public class RegItem
    {
        public RegItem(Attribute attribute, Type objType)
        {
            Attribute = attribute;
            ObjType = objType;
        }

        /// <summary>
        /// 插件类上的注册特性
        /// </summary>
        public Attribute Attribute { get; private set; }

        /// <summary>
        /// 插件类
        /// </summary>
        public Type ObjType { get; private set; }
    }
}
