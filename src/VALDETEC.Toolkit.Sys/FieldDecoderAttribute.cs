/*
 * Names one registered decoder, by RegName, for a property. At most one is allowed per property,
 * and it is not inherited.
 */
using System;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Sys {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class FieldDecoderAttribute : Attribute {
        public FieldDecoderAttribute(string regName) {
            RegName = regName;
        }

        [XmlAttribute]
        public string RegName { get; private set; }
    }
}
