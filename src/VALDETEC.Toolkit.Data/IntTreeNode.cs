/*
 * Adapts an entity with integer ids to ITreeNode by delegating all navigation to the owning
 * BaseEntityTree. Ids are passed to the tree as culture-fixed strings. Parent, children and
 * descendants are looked up on first access and then cached for the node's lifetime, so changes
 * the tree makes later are not reflected.
 */
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Sys;
using System.Collections;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 使用Int类型ID的树节点。
    /// </summary>
    /// <typeparam name="T">数据树的数据对象类型。</typeparam>
    public class IntTreeNode<T> : ITreeNode, IEntity
         where T : EntityObject, IDbIntTreeNode
    {
        public IntTreeNode(BaseEntityTree<T> entityTree, T tree)
        {
            fEntityTree = entityTree;
            fTree = tree;
        }

        /// <summary>
        /// 获取节点下的所有子节点集合。
        /// </summary>
        public IEnumerable AllDescendants
        {
            get
            {
                if (fDescendants == null)
                {
                    // The id is formatted with SysCulture so that it matches the string keys the
                    // tree uses.
                    fDescendants = fEntityTree.GetDescendants(fTree.Id.ToString(ObjectUtil.SysCulture));
                }
                return fDescendants;
            }
        }

        /// <summary>
        /// 获取节点的孩子集合，这个集合的生命周期跟节点的生命周期一样长。
        /// 在创建树集合完成对树集合的修改之后，才能获取子节点。
        /// 一旦获取了孩子集合，则孩子集合将变为只读。
        /// </summary>
        public IEnumerable Children
        {
            get
            {
                if (fChildren == null)
                    fChildren = fEntityTree.GetChildNodes(fTree.Id.ToString(ObjectUtil.SysCulture));
                return fChildren;
            }
        }

        /// <summary>
        /// 获取是否拥有孩子节点。
        /// </summary>
        public bool HasChildren
        {
            get
            {
                // This reads the stored IsLeaf flag rather than querying for children: 0 means the
                // node has children.
                return fTree.IsLeaf == 0;
            }
        }

        /// <summary>
        /// 获取父节点。
        /// </summary>
        public ITreeNode Parent
        {
            get
            {
                // If the lookup returns null, the cache stays empty and the lookup is repeated on
                // the next access.
                if (fParentNode == null)
                    fParentNode = fEntityTree.GetTreeNode(fTree.ParentId.ToString(ObjectUtil.SysCulture));
                return fParentNode;
            }
        }

        public string ParentId
        {
            get { return fTree.ParentId.ToString(ObjectUtil.SysCulture); }
        }

        public string Id
        {
            get { return fTree.Id.ToString(ObjectUtil.SysCulture); }
        }

        public string Name
        {
            get { return fTree.Name; }
        }

        /// <summary>
        /// Exposes the wrapped entity itself, so changes made through it affect the tree's data
        /// directly.
        /// </summary>
        public T Entity
        {
            get
            {
                return fTree;
            }
        }

        private readonly T fTree;
        private readonly BaseEntityTree<T> fEntityTree;
        private ITreeNode fParentNode;
        private IEnumerable fChildren;
        private IEnumerable fDescendants;
    }
}
