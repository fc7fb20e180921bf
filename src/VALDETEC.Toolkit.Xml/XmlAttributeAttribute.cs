using System;

namespace VALDETEC.Toolkit.Xml
{
    /// <summary>
    /// 属性从同名的Xml属性读取
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class XmlAttributeAttribute : Attribute
    {
    }
}
