/*
 * A tree node that is also an entity, linked to its parent by ParentId and exposing children.
 */
using System.Collections;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 树的节点
    /// </summary>
    public interface ITreeNode : IEntity
    {
        IEnumerable AllDescendants { get; }

        IEnumerable Children { get; }

        bool HasChildren { get; }

        ITreeNode Parent { get; }

        string ParentId { get; }
    }
}
