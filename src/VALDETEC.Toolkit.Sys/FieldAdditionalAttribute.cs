/*
 * Attaches a free name and value pair to a property. Several may be stacked on one property, none
 * are inherited, and both values carry the toolkit's XmlAttribute marker.
 */
using System;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Sys {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
    public sealed class FieldAdditionalAttribute : Attribute {
        public FieldAdditionalAttribute(string name, string value) {
            Name = name;
            Value = value;
        }

        [XmlAttribute]
        public string Name { get; private set; }

        [XmlAttribute]
        public string Value { get; private set; }
    }
}
