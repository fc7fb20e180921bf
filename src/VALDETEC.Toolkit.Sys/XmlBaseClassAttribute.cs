/*
 * Names the Xml element that a plug-in class is built from. PlugInFactory maps that element's
 * local name to the class, and the match is case-sensitive.
 */
using System;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// Xml插件类对应的Xml元素名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class XmlBaseClassAttribute : Attribute
    {
        public XmlBaseClassAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Xml元素名
        /// </summary>
        public string Name { get; private set; }
    }
}
