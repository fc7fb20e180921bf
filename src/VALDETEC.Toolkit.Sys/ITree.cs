/*
 * Read access to a string-keyed tree: its roots, the children of a parent, descendants, node
 * lookup and display nodes.
 */
using System.Collections;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 树
    /// </summary>
    public interface ITree
    {
        IEnumerable RootNodes { get; }

        string RootParentId { get; }

        int TopLevel { get; }

        IEnumerable GetChildNodes(string parentId);

        IEnumerable GetDisplayTreeNodes(string id);

        ITreeNode GetTreeNode(string id);

        IEnumerable GetDescendants(string id);
    }
}
