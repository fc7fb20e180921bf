using System.ComponentModel;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 表格的TreeView形式的列表
    /// </summary>
    public interface ITreeView : INotifyPropertyChanged
    {
        /// <summary>
        /// 在表格中当前正在处理的节点
        /// </summary>
        object CurrentView{ get; }

        /// <summary>
        /// 在数据列表中当前正在处理的节点
        /// </summary>
        ITreeNode Current { get; set; }

        /// <summary>获取当前状态</summary>
        CollectionStatus CurrentStatus { get; }

        /// <summary>
        /// 新增节点
        /// </summary>
        void AddChild(ITreeNode node);

        /// <summary>
        /// 编辑节点
        /// </summary>
        void Modify(ITreeNode node);

        /// <summary>删除节点
        /// </summary>
        /// <param name="isRecursive">是否递归删除</param>
        void Delete(ITreeNode node, bool isRecursive);

        /// <summary>
        /// 确认保存
        /// </summary>
        void Save();

        /// <summary>
        /// 取消所做对列表的更改
        /// </summary>
        void Cancel();

        /// <summary>
        /// 重新从数据库加载数据
        /// </summary>
        void Refresh();

        /// <summary>
        /// 移动到顶部
        /// </summary>
        void MoveTop(ITreeNode sourceNode);

        /// <summary>
        /// 移动节点
        /// </summary>
        void Move(ITreeNode sourceNode, ITreeNode destNode);

        /// <summary>
        /// 排序
        /// </summary>
        void Sort(ITreeNode node, TreeNodeMoveDirection direct);
    }
}
