/*
 * Fills an object's properties from an XML element by reflection: properties marked XmlAttribute
 * take the same-named attribute, converted to the property type through ObjectUtil.Value<T>, and
 * properties marked ObjectXmlElement take child elements named LocalName, each read recursively
 * into a new ObjectType instance. Unmarked properties are left alone, and the same object is
 * returned.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// Xml的工具类
    /// </summary>
    public static class XmlUtil
    {
        private static readonly XmlReaderSettings fReaderSetting = new XmlReaderSettings
        {
            IgnoreComments = true,
            IgnoreWhitespace = true
        };

        /// <summary>
        /// Single throws at type initialisation unless ObjectUtil has exactly one public generic
        /// method named Value.
        /// </summary>
        private static readonly MethodInfo fValueMethod = typeof(ObjectUtil).GetMethods()
            .Single(method => method.Name == "Value" && method.IsGenericMethod);

        /// <summary>
        /// 读取Xml的设置（忽略注释和空白）
        /// </summary>
        public static XmlReaderSettings ReaderSetting
        {
            get
            {
                return fReaderSetting;
            }
        }

        /// <summary>
        /// 按属性上的XmlAttribute和ObjectXmlElement特性从元素中读取对象
        /// </summary>
        public static object ReadObject(object obj, XElement element)
        {
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                // The attribute mapping wins: such a property is never looked up as a child
                // element.
                if (AttributeUtil.GetCustomAttribute<XmlAttributeAttribute>(property) != null)
                {
                    XAttribute attribute = element.Attribute(property.Name);
                    // A missing attribute leaves the property's current value; e.g. Level="3" on
                    // an int property is set to 3.
                    if (attribute != null)
                        property.SetValue(obj, fValueMethod.MakeGenericMethod(property.PropertyType)
                            .Invoke(null, new object[] { attribute.Value }), null);
                    continue;
                }
                ObjectXmlElementAttribute elementAttr = AttributeUtil.GetCustomAttribute<ObjectXmlElementAttribute>(property);
                if (elementAttr == null)
                    continue;
                // Lazy: the child objects are created and read only when enumerated below.
                var items = element.Elements(elementAttr.LocalName)
                    .Select(child => ReadObject(ObjectUtil.CreateObject(elementAttr.ObjectType), child));
                // Multiple children go into a new List of ObjectType, assigned even when empty;
                // otherwise the first child, or null when there is none, replaces the property
                // value.
                if (elementAttr.IsMultiple)
                {
                    IList list = (IList)ObjectUtil.CreateObject(typeof(System.Collections.Generic.List<>).MakeGenericType(elementAttr.ObjectType));
                    foreach (object item in items)
                        list.Add(item);
                    property.SetValue(obj, list, null);
                }
                else
                    property.SetValue(obj, items.FirstOrDefault(), null);
            }
            return obj;
        }
    }
}
