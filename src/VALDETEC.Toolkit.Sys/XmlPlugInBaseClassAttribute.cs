/*
 * Put on a PlugInFactory subclass to add one more base class whose XmlBaseClass-marked subclasses
 * the manager registers as that factory's Xml plug-ins.
 */
using System;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 插件工厂的Xml插件的基类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class XmlPlugInBaseClassAttribute : Attribute
    {
        public XmlPlugInBaseClassAttribute(Type baseClass)
        {
            BaseClass = baseClass;
        }

        /// <summary>
        /// Xml插件的基类
        /// </summary>
        public Type BaseClass { get; private set; }
    }
}
