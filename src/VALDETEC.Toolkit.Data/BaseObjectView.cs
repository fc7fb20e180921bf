/*
 * Buffers property edits for one T in a dictionary keyed by descriptor until EndEdit writes them
 * to Data. Reads return a pending value first and otherwise read Data. Type-level descriptor
 * queries are answered from typeof(T) and sealed here. CancelEdit drops pending values and raises
 * PropertyChanged for every owner property. EndEdit applies the values, notifies the owner, then
 * ends the data object's own edit if it implements IEditableObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace VALDETEC.Toolkit.Data {
    public abstract class BaseObjectView<T> : AbstractView<T>
        where T : class, new() {
        protected BaseObjectView(int index, IVirualList<T> parent)
            : base(parent) {
            Index = index;
            fNewValueColl = new Dictionary<PropertyDescriptor, object>();
        }

        public sealed override AttributeCollection GetAttributes() {
            return TypeDescriptor.GetAttributes(typeof(T));
        }

        public sealed override string GetClassName() {
            return TypeDescriptor.GetClassName(typeof(T));
        }

        public sealed override string GetComponentName() {
            // Unlike its siblings, this queries the view instance rather than typeof(T).
            return TypeDescriptor.GetComponentName(this);
        }

        public sealed override TypeConverter GetConverter() {
            return TypeDescriptor.GetConverter(typeof(T));
        }

        public sealed override EventDescriptor GetDefaultEvent() {
            return TypeDescriptor.GetDefaultEvent(typeof(T));
        }

        public sealed override PropertyDescriptor GetDefaultProperty() {
            return TypeDescriptor.GetDefaultProperty(typeof(T));
        }

        public sealed override object GetEditor(Type editorBaseType) {
            return TypeDescriptor.GetEditor(typeof(T), editorBaseType);
        }

        public sealed override EventDescriptorCollection GetEvents() {
            return TypeDescriptor.GetEvents(typeof(T));
        }

        public sealed override EventDescriptorCollection GetEvents(Attribute[] attributes) {
            return TypeDescriptor.GetEvents(typeof(T), attributes);
        }

        /// <summary>
        /// Pending values not yet written to Data.
        /// </summary>
        private readonly IDictionary<PropertyDescriptor, object> fNewValueColl;

        private IEditableObject GetEditable() {
            return Data as IEditableObject;
        }

        public override void BeginEdit() {
            IEditableObject editable = GetEditable();
            if (editable != null)
                editable.BeginEdit();
        }

        public override void CancelEdit() {
            fNewValueColl.Clear();
            IEditableObject editable = GetEditable();
            if(editable != null)
                editable.CancelEdit();
            NotifyAllPropertiesChanged();
        }

        public override void EndEdit() {
            // When Data is null, the pending values are discarded without being written, but the
            // owner is still notified.
            if (Data != null) {
                foreach (var pair in fNewValueColl) {
                    pair.Key.SetValue(Data, pair.Value);
                }
            }
            fNewValueColl.Clear();
            Owner.NotifyModified(this);
            IEditableObject editable = GetEditable();
            if (editable != null)
                editable.EndEdit();
        }

        internal void SetValue(PropertyDescriptor propertyDescriptor, object value) {
            object oldV = GetValue(propertyDescriptor);
            // Equals(object, object) handles nulls. If Name reads "A", SetValue("B") stores B and
            // raises the event, and a second SetValue("B") finds B pending, so it is skipped.
            if (!Equals(oldV, value)) {
                fNewValueColl[propertyDescriptor] = value;
                OnPropertyChanged(propertyDescriptor.Name);
            }
        }

        /// <summary>
        /// A pending value hides the stored one. With no data object the result is null.
        /// </summary>
        internal object GetValue(PropertyDescriptor propertyDescriptor) {
            if (fNewValueColl.ContainsKey(propertyDescriptor))
                return fNewValueColl[propertyDescriptor];
            T entity = Data;
            return entity == null ? null : propertyDescriptor.GetValue(entity);
        }

        protected void NotifyAllPropertiesChanged() {
            foreach (PropertyDescriptor p in Owner.PropertyCollection) {
                OnPropertyChanged(p.Name);
            }
        }

        public object this[string name] {
            // The descriptor is found by name in the owner's collection and receives this view,
            // not Data. An unknown name gives a null descriptor, so the access throws.
            get { return Owner.PropertyCollection[name].GetValue(this); }
            set { Owner.PropertyCollection[name].SetValue(this, value); }
        }
    }
}
