/*
 * Wraps a property descriptor of T so data binding reads and writes that property on a
 * BaseObjectView<T> instead of on T. Name, type and read-only state come from the wrapped
 * descriptor. GetValue and SetValue cast the component to BaseObjectView<T> and hand the wrapped
 * descriptor to the view's own accessors.
 */
using System;
using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 对象集合的属性描述符
    /// </summary>
    /// <typeparam name="T"></typeparam>
	class ObjectRefPropertyDescriptor<T> : PropertyDescriptor where T : class, new()
    {
        private readonly PropertyDescriptor fPropertyDescriptor;
        public ObjectRefPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
			fPropertyDescriptor = propertyDescriptor;
		}
        public sealed override string Name => fPropertyDescriptor.Name;

        public override bool CanResetValue(object component)
        {
            // Returning false tells callers not to use ResetValue, which throws.
            return false;
        }

        /// <summary>
        /// Binding treats views as the components, so passing a bare T to GetValue or SetValue
        /// fails the cast.
        /// </summary>
        public override Type ComponentType => typeof(BaseObjectView<T>);

        public override object GetValue(object component)
        {
            return ((BaseObjectView<T>)component).GetValue(fPropertyDescriptor);
        }

        public override bool IsReadOnly => fPropertyDescriptor.IsReadOnly;

        public override Type PropertyType => fPropertyDescriptor.PropertyType;

        /// <summary>
        /// 重新设置属性的默认值，尽量避免使用此方法
        /// </summary>
        /// <param name="component"></param>
        public override void ResetValue(object component)
        {
            throw new NotImplementedException();
        }

        public override void SetValue(object component, object value)
        {
            ((BaseObjectView<T>)component).SetValue(fPropertyDescriptor, value);
        }

        /// <summary>
        /// 实现属性改变的事件
        /// </summary>
        public override bool SupportsChangeEvents => true;

        public override bool ShouldSerializeValue(object component)
        {
            return fPropertyDescriptor.ShouldSerializeValue(component);
        }
    }
}
