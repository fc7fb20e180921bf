/*
 * Wraps one item of type T, held by an IVirualList<T> owner, as a row object that data binding can
 * inspect and edit. Property descriptors come from the owner's PropertyCollection rather than from
 * T. GetPropertyOwner returns the view itself, so descriptor reads and writes receive this wrapper
 * instead of the underlying data. Type-level descriptor queries return null or empty collections
 * here, and subclasses may override them. Edits are reported back through the owner's
 * NotifyModified.
 */
using System;
using System.ComponentModel;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    public abstract class AbstractView<T> : NotifyPropertyObject, ICustomTypeDescriptor, IEditableObject, IObjectView {
        /// <summary>
        /// The parent is kept as Owner. GetProperties and NotifyModified dereference it, so a null
        /// parent makes them throw.
        /// </summary>
        protected AbstractView(IVirualList<T> parent) {
            Owner = parent;
        }

        public virtual AttributeCollection GetAttributes() {
            return null;
        }

        public virtual string GetClassName() {
            return null;
        }

        public virtual string GetComponentName() {
            return null;
        }

        public virtual TypeConverter GetConverter() {
            return null;
        }

        public virtual EventDescriptor GetDefaultEvent() {
            return null;
        }

        public virtual PropertyDescriptor GetDefaultProperty() {
            return null;
        }

        public virtual object GetEditor(Type editorBaseType) {
            return null;
        }

        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes) {
            return new EventDescriptorCollection(null);
        }

        public virtual EventDescriptorCollection GetEvents() {
            return new EventDescriptorCollection(null);
        }

        /// <summary>
        /// The attribute filter is ignored, so every call returns the owner's full collection.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties() {
            return Owner.PropertyCollection;
        }

        /// <summary>
        /// Returns the view rather than Data, so descriptors are handed this wrapper as their
        /// component.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) {
            return this;
        }

        /// <summary>
        /// Subclasses assign this position; BaseObjectView sets it from its constructor argument.
        /// </summary>
        public int Index { get; set; }

        public void NotifyModified() {
            Owner.NotifyModified(this);
        }

        public abstract void BeginEdit();

        public abstract void CancelEdit();

        public abstract void EndEdit();

        public object ObjectData {
            get {
                return Data;
            }
        }

        public abstract T Data { get; }

        /// <summary>
        /// Explicit implementation, so code holding an IObjectView can raise PropertyChanged for a
        /// named property from outside.
        /// </summary>
        void IObjectView.NotifyPropertyChanged(string propertyName) {
            OnPropertyChanged(propertyName);
        }

        public IVirualList<T> Owner { get; private set; }
    }
}
