using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>列表的状态</summary>
    public enum CollectionStatus
    {
        /// <summary>不在某个动作过程中</summary>
        [Description("不在某个动作过程中")]
        None = 0,

        /// <summary>正在做添加记录的动作</summary>
        [Description("正在做添加记录的动作")]
        AddingNew,

        /// <summary>正在做编辑的操作</summary>
        [Description("正在做编辑的操作")]
        EditingItem,

        /// <summary>正在移动节点</summary>
        [Description("正在移动节点")]
        Moving
    }
}
