/*
 * Describes how a property is displayed: hint, format, alignment, search and span flags, and a
 * read-only state that can differ per PageStyle.
 */
using System;
using System.Collections.Generic;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Sys {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class FieldDisplayAttribute : Attribute {
        /// <summary>
        /// Per-style read-only overrides. Styles with no entry use ReadOnly.
        /// </summary>
        private readonly Dictionary<PageStyle, bool> fDictionary;

        public FieldDisplayAttribute() {
            fDictionary = new Dictionary<PageStyle, bool>();
        }

        [XmlAttribute]
        public string Hint { get; set; }

        [XmlAttribute]
        public bool ReadOnly { get; set; }

        [XmlAttribute]
        public string Format { get; set; }

        [XmlAttribute]
        public Alignment Align { get; set; }

        [XmlAttribute]
        public bool IsSearch { get; set; }

        [XmlAttribute]
        public bool IsSpan { get; set; }

        /// <summary>
        /// With ReadOnly true and SetReadOnly(Edit, false), GetReadOnly(Edit) gives false and every
        /// other style gives true. A combined flags value counts as its own key.
        /// </summary>
        public bool GetReadOnly(PageStyle style) {
            bool readOnly;
            if(fDictionary.TryGetValue(style, out readOnly))
                return readOnly;
            return ReadOnly;
        }
        public void SetReadOnly(PageStyle style, bool readOnly) {
            fDictionary[style] = readOnly;
        }
    }
}
