/*
 * Keeps a lazily built list of root nodes for a tree of entity objects and leaves child, display,
 * single-node and descendant lookups to subclasses. The roots are fetched once, on the first read
 * of RootNodes, by asking GetChildNodes for the nodes whose parent id equals RootParentId. A
 * subclass therefore moves the root marker by overriding RootParentId, and its GetChildNodes must
 * answer for that id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    /// <summary>
    /// 实现了<see cref="ITree"/>接口大Entity对象树。
    /// </summary>
    public abstract class BaseEntityTree<T> : NotifyPropertyObject, ITree
        where T : EntityObject {
        #region Constructors

        protected BaseEntityTree() {
        }

        #endregion

        #region ITree Members

        /// <summary>
        ///     获取根节点
        /// </summary>
        public IEnumerable RootNodes {
            get {
                // Later reads return the same cached sequence. If GetChildNodes returned null, the
                // check fails again and the query is repeated on the next read.
                if(fRootNodes == null) {
                    fRootNodes = GetChildNodes(RootParentId);
                }

                return fRootNodes;
            }
        }

        /// <summary>
        /// Being protected, a subclass can set this back to null so the next read of RootNodes
        /// queries again.
        /// </summary>
        protected IEnumerable fRootNodes;

        public virtual String RootParentId {
            get {
                // With the default "-1", the root nodes are the nodes whose parent id is "-1".
                return "-1";
            }
        }

        /// <summary>
        /// 根节点指标，如果根节点是 -1 则此值为-1，如果根节点是0，则应该为 0。这样才能按照TopLevel进行比较。
        /// </summary>
        public virtual Int32 TopLevel {
            get {
                return 0;
            }
        }

        /// <summary>
        /// 获取儿子节点。
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <returns></returns>
        public abstract IEnumerable GetChildNodes(String parentId);

        /// <summary>
        ///     获取显示为树的节点。
        /// </summary>
        public abstract IEnumerable GetDisplayTreeNodes(String id);

        /// <summary>
        /// 获取一个节点。
        /// </summary>
        public abstract ITreeNode GetTreeNode(String id);

        /// <summary>
        /// 获取子节点，包括自身。
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public abstract IEnumerable GetDescendants(String id);

        #endregion
    }
}
