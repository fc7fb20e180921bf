using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 树型节点的操作接口
    /// </summary>
    public interface ITreeNodeOperator<NodeType> where NodeType : ITreeNode
    {
        /// <summary>
        /// 执行递归遍历动作
        /// </summary>
        /// <param name="rootNode">根节点</param>
        /// <param name="action">遍历时执行的动作</param>
        void Do(NodeType rootNode, bool isRecursive, System.Action<NodeType> action);

        /// <summary>
        /// 添加子节点
        /// </summary>
        void AddChild(NodeType currentNode, NodeType childNode);

        /// <summary>删除子节点</summary>
        void RemoveChild(NodeType currentNode, NodeType childNode);
    }
}
