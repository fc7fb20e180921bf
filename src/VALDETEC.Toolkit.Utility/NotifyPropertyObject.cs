/*
 * Base class for objects that raise INotifyPropertyChanged; subclasses call OnPropertyChanged with
 * the changed property's name.
 */
using System.ComponentModel;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// 通知属性变化的对象
    /// </summary>
    public abstract class NotifyPropertyObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 引发PropertyChanged事件
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so that a handler removed between the check and the call cannot
            // leave a null delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
