using System;

namespace VALDETEC.Toolkit.Xml
{
    /// <summary>
    /// 属性从名为LocalName的子元素读取，每个子元素读成一个ObjectType的对象
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ObjectXmlElementAttribute : Attribute
    {
        /// <summary>
        /// 子元素的名称
        /// </summary>
        public string LocalName { get; set; }

        /// <summary>
        /// 子元素对应的对象类型
        /// </summary>
        public Type ObjectType { get; set; }

        /// <summary>
        /// 是否有多个子元素
        /// </summary>
        public bool IsMultiple { get; set; }
    }
}
