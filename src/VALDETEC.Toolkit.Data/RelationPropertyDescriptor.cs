/*
 * A read-only property descriptor that exposes a named relation of the entity behind a view
 * object; reset and set do nothing, and ShouldSerializeValue returns false.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;

namespace VALDETEC.Toolkit.Data
{
    internal class RelationPropertyDescriptor : PropertyDescriptor
    {
        #region Constructors
        public RelationPropertyDescriptor(string name)
            : base(name, null)
        {
        }
        #endregion

        #region Public Properties
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(AbstractView<>);
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(CollectionView);
            }
        }
        #endregion

        #region Public Methods
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            // The component must implement IObjectView and its ObjectData must be a
            // BaseEntityObject, or the casts throw InvalidCastException; the value is read through
            // the entity's indexer using this descriptor's Name.
            return ((BaseEntityObject)((IObjectView)component).ObjectData)[Name];
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
        #endregion
    }
}
