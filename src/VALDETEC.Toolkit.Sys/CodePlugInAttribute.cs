/*
 * Placed on a PlugInFactory or TypeRegister subclass, with one attribute per plug-in family.
 * PlugInFactoryManager reads each one and registers every concrete subclass of BaseClass that
 * carries an AttributeType attribute.
 */
using System;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 声明插件工厂（或类型注册器）收集的代码插件：带有attributeType特性并且是baseClass子类的类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class CodePlugInAttribute : Attribute
    {
        public CodePlugInAttribute(string category, Type attributeType, Type baseClass)
        {
            Category = category;
            AttributeType = attributeType;
            BaseClass = baseClass;
        }

        /// <summary>
        /// 插件的类别
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// 插件类上的注册特性类型
        /// </summary>
        public Type AttributeType { get; private set; }

        /// <summary>
        /// 插件的基类
        /// </summary>
        public Type BaseClass { get; private set; }
    }
}
