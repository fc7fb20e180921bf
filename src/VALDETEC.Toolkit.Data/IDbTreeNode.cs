using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 数据库树型节点
    /// </summary>
    public interface IDbTreeNode
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 节点所在的树型层
        /// </summary>
        string Layer
        {
            // Stored as a string; ITreeProxy.FetchTree filters by a root layer string.
            get;
            set;
        }

        /// <summary>
        /// 是否为叶子节点
        /// </summary>
        short IsLeaf
        {
            // A short, not a bool, so test it by numeric value.
            get;
            set;
        }
    }

    /// <summary>
    /// 数据库树型节点
    /// </summary>
    /// <typeparam name="TKey">节点标识</typeparam>
    public interface IDbTreeNode<TKey> : IDbTreeNode, IEntityKey<TKey>
    {
        /// <summary>
        /// 父节点标识
        /// </summary>
        TKey ParentId
        {
            get;
            set;
        }

        /// <summary>
        /// 根节点标识
        /// </summary>
        TKey RootId
        {
            // No setter, unlike ParentId, so this interface cannot reassign the root.
            get;
        }
    }
}
