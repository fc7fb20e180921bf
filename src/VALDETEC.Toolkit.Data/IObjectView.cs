using System;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 对象的View
    /// </summary>
    public interface IObjectView
    {
        /// <summary>
        /// 归属对象的View
        /// </summary>
        object ObjectData { get; }

        /// <summary>
        /// 在列表中的下标
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// 通知对象发生了更改
        /// </summary>
        void NotifyModified();

        /// <summary>
        /// 通知对象发生了属性更改
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        void NotifyPropertyChanged(string propertyName);
    }
}
