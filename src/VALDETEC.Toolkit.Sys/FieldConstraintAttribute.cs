/*
 * Records a constraint string on a property. Several may be applied to one property, and none are
 * inherited by overrides.
 */
using System;

namespace VALDETEC.Toolkit.Sys {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
    public sealed class FieldConstraintAttribute : Attribute {
        public FieldConstraintAttribute(string contraint) {
            Contraint = contraint;
        }

        public string Contraint { get; private set; }
    }
}
