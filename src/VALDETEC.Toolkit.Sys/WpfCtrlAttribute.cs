/*
 * Chooses the control type and display order for a property. DefaultShow starts with the Edit,
 * ReadReview and Search flags combined and can be overridden by named argument. CustomCtrl is an
 * optional string.
 */
using System;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Sys {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class WpfCtrlAttribute : Attribute {
        public WpfCtrlAttribute(WpfCtrlType ctrlType, int order) {
            Order = order;
            CtrlType = ctrlType;
            DefaultShow = PageStyle.Edit | PageStyle.ReadReview | PageStyle.Search;
        }

        [XmlAttribute]
        public int Order {
            get; private set;
        }

        [XmlAttribute]
        public WpfCtrlType CtrlType {
            get; private set;
        }

        [XmlAttribute]
        public PageStyle DefaultShow { get; set; }
        [XmlAttribute]
        public string CustomCtrl { get; set; }
    }
}
