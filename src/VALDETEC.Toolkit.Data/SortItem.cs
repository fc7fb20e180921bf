using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 排序列。
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class SortItem
    {
        /// <summary>
        /// 初始化 SortItem 类的新实例。
        /// </summary>
        public SortItem() { }

        /// <summary>
        /// 使用排序描述初始化 SortItem 类的新实例。
        /// </summary>
        /// <param name="description">排序描述。</param>
        public SortItem(SortDescription description)
        {
            // SortDescription is a struct, so its values are copied and the item does not track
            // the source.
            FieldName = description.PropertyName;
            Direction = description.Direction;
        }

        /// <summary>
        /// 获取或设置排序的字段名称。
        /// </summary>
        [DataMember][XmlAttribute]
        public string FieldName { get; set; }

        /// <summary>
        /// 获取或设置排序的方向。
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public ListSortDirection Direction { get; set; }

        /// <summary>
        /// 创建排序描述。
        /// </summary>
        /// <returns>排序描述。</returns>
        public SortDescription CreateDescription()
        {
            // Round-trips with the SortDescription constructor: the same field name and direction
            // come back.
            return new SortDescription { PropertyName = FieldName, Direction = Direction };
        }
    }
}
