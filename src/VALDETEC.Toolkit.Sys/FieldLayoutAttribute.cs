/*
 * Gives a property its layout. The parameterless form uses PerUnit, and UnitNum starts at 1 but
 * can be set by named argument.
 */
using System;

namespace VALDETEC.Toolkit.Sys {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class FieldLayoutAttribute : Attribute {
        public FieldLayoutAttribute()
            : this(FieldLayout.PerUnit) {
        }

        public FieldLayoutAttribute(FieldLayout layout) {
            UnitNum = 1;
            Layout = layout;
        }

        public int UnitNum { get; set; }

        public FieldLayout Layout { get; private set; }
    }
}
