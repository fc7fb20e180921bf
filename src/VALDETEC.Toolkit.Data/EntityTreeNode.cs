/*
 * Wraps one entity view as a node of the tree. Parent, Children and AllDescendants are answered by
 * asking the owning tree, and each answer is cached the first time it is read. The caches live as
 * long as the node. A Refresh of the tree replaces the nodes rather than clearing them, and
 * SetParentId only clears the cached parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
   public class EntityTreeNode<TEntity, TKey> : ITreeNode, IEntity
      where TEntity : EntityObject, IDbTreeNode<TKey>
   {
      private readonly BaseEntityTree<TEntity> fTree;

      private ITreeNode fParentNode;
      private IEnumerable fChildren;
      private IEnumerable fDescendants;

      public EntityTreeNode(BaseEntityTree<TEntity> tree, AbstractView<TEntity> view)
      {
         this.fTree = tree;
         this.View = view;
      }

      internal AbstractView<TEntity> View
      {
         get;
         private set;
      }

      internal TEntity Entity
      {
         get { return this.View.Data; }
      }

      internal int ChildCount
      {
         get
         {
            ICollection children = this.Children as ICollection;
            // Children must be an ICollection; GetChildNodes returns an ObservableCollection,
            // which meets this.
            TkDebug.Assert(children != null, "Children不是ICollection类型", this);
            return children.Count;
         }
      }

      #region ITreeNode Members

      public IEnumerable AllDescendants
      {
         get
         {
            if (this.fDescendants == null)
               this.fDescendants = this.fTree.GetDescendants(this.Entity.Id.Value());
            return this.fDescendants;
         }
      }

      public IEnumerable Children
      {
         get
         {
            if (this.fChildren == null)
               this.fChildren = this.fTree.GetChildNodes(this.Entity.Id.Value());
            return this.fChildren;
         }
      }

      public Boolean HasChildren
      {
         get
         {
            // IsLeaf 0 means the node has children; any other value, such as the 1 set when a move
            // empties a parent, means it has none.
            return this.Entity.IsLeaf == 0;
         }
      }

      public ITreeNode Parent
      {
         get
         {
            if (this.fParentNode == null)
               this.fParentNode = this.fTree.GetTreeNode(this.Entity.ParentId.Value());
            return this.fParentNode;
         }
      }

      public String ParentId
      {
         get
         {
            return this.Entity.ParentId.Value();
         }
      }
      #endregion

      #region IEntity Members

      public String Id
      {
         get
         {
            return this.Entity.Id.Value();
         }
      }

      public String Name
      {
         get { return this.Entity.Name.Value(); }
      }

      #endregion

      internal void SetParentId(String parentId)
      {
         this.fParentNode = null;
         // Clearing the cached parent makes the next read of Parent look up the new parent Id.
         this.Entity.ParentId = parentId.Value<TKey>();
      }
   }
}
