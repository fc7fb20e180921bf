/*
 * Lazily loads the tree's entities and serves them as EntityTreeNode objects for the tree to
 * query. The first enumeration after construction or Refresh calls ITreeProxy.FetchTree, wraps
 * each entity in an EntityObjectView and stores its node under the view's index. Refresh only
 * marks the data unloaded, so the next enumeration fetches again. The class also edits nodes'
 * cached child collections for adds and moves, walks subtrees for the tree, and passes view change
 * notices back to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
   public class TreeVirtualList<TEntity, TKey> : IEnumerable<EntityTreeNode<TEntity, TKey>>, IVirualList<TEntity>, ITreeNodeOperator<EntityTreeNode<TEntity, TKey>>
      where TEntity : BaseEntityObject, IDbTreeNode<TKey>, new()
   {
      private readonly String fRootLayer;
      private readonly String fTableName;
      private readonly BaseEditableEntityTree<TEntity, TKey> fTree;
      private readonly ITreeProxy<TEntity> fProxy;
      private readonly PropertyDescriptorCollection fPropertyCollection;

      /// <summary>
      /// Loaded nodes, keyed by view index.
      /// </summary>
      private readonly Dictionary<Int32, EntityTreeNode<TEntity, TKey>> fMap;

      private Boolean fLoaded;
      /// <summary>
      /// Next view index. It is never reset, so views made by AddNew or by later fetches get
      /// indexes unused since construction.
      /// </summary>
      private Int32 fIndex = 0;

      public TreeVirtualList(BaseEditableEntityTree<TEntity, TKey> tree, String rootLayer)
      {
         this.fProxy = tree;
         this.fRootLayer = rootLayer;
         this.fTableName = TableNameAttribute.GetTableName(typeof(TEntity));

         this.fMap = new Dictionary<Int32, EntityTreeNode<TEntity, TKey>>();
         this.fTree = tree;

         Type entityType = typeof(TEntity);
         // Every property of TEntity is wrapped in an ObjectRefPropertyDescriptor, giving the
         // views one descriptor per entity property.
         PropertyDescriptorCollection allPropertyDescripters = TypeDescriptor.GetProperties(entityType);
         this.fPropertyCollection = new PropertyDescriptorCollection(null);
         foreach (PropertyDescriptor descriptor in allPropertyDescripters)
         {
            this.fPropertyCollection.Add(new ObjectRefPropertyDescriptor<TEntity>(descriptor));
         }
      }

      /// <summary>
      /// Pre-order walk: the action runs on a node before its children. The children come from the
      /// node's cached Children, so layer changes made by the action do not change which nodes are
      /// visited.
      /// </summary>
      public void Do(EntityTreeNode<TEntity, TKey> rootNode, Boolean isRecursive, Action<EntityTreeNode<TEntity, TKey>> action)
      {
         action(rootNode);

         if (isRecursive)
         {
            foreach (EntityTreeNode<TEntity, TKey> node in rootNode.Children)
            {
               this.Do(node, isRecursive, action);
            }
         }
      }

      public void AddChild(EntityTreeNode<TEntity, TKey> currentNode, EntityTreeNode<TEntity, TKey> childNode)
      {
         // The child's ParentId is set before it joins the parent's cached Children; a null parent
         // places the child at the root, where only its ParentId changes.
         if (currentNode != null)
         {
            ICollection<EntityTreeNode<TEntity, TKey>> currentNodeChildren = currentNode.Children as ICollection<EntityTreeNode<TEntity, TKey>>;
            TkDebug.Assert(currentNodeChildren != null, "该树结构不能给结点添加子结点", this);
            childNode.SetParentId(currentNode.Id);
            currentNodeChildren.Add(childNode);
         }
         else childNode.SetParentId(this.fTree.RootParentId);
      }

      public void RemoveChild(EntityTreeNode<TEntity, TKey> currentNode, EntityTreeNode<TEntity, TKey> childNode)
      {
         // Only the cached Children collection changes; the child's ParentId stays as it is until
         // AddChild sets a new one.
         ICollection<EntityTreeNode<TEntity, TKey>> currentNodeChildren = currentNode.Children as ICollection<EntityTreeNode<TEntity, TKey>>;
         TkDebug.Assert(currentNodeChildren != null, "该树结构不能删除子结点", this);
         currentNodeChildren.Remove(childNode);
      }

      public void Refresh()
      {
         // Only marks the data stale; the map is refilled on the next enumeration.
         this.fLoaded = false;
         this.fMap.Clear();
      }

      #region IVirualList<TEntity> Members

      public AbstractView<TEntity> AddNew()
      {
         // The new entity gets a fresh index but is not stored in the map; it reaches the tree
         // only through the node that AddChild attaches to a parent.
         return new EntityObjectView<TEntity>(this.fIndex++, this, new TEntity());
      }

      public IChangedData<TEntity> CreateChangedData()
      {
         throw new NotImplementedException();
      }

      public EntityState GetStatus(Object view)
      {
         return EntityState.Unchanged;
      }

      public PropertyDescriptorCollection PropertyCollection
      {
         get { return fPropertyCollection; }
      }

      public void FinishAddNew(Boolean success)
      {
         throw new NotImplementedException();
      }

      public TEntity Load(Int32 dataIndex)
      {
         // The dictionary indexer throws KeyNotFoundException for an index that is not among the
         // loaded nodes.
         return this.fMap[dataIndex].Entity;
      }

      public Int32 GetIndexOf(TEntity data)
      {
         throw new NotImplementedException();
      }

      public Boolean Sort(SortDescriptionCollection sortDesc)
      {
         throw new NotImplementedException();
      }

      public void Search(IParamBuilder builder)
      {
         throw new NotImplementedException();
      }

      public void EnterEditStatus()
      {
      }
      #endregion

      /// <summary>
      /// 通知集合某个View已经被修改
      /// </summary>
      /// <param name="view">被修改的View</param>
      public void NotifyModified(Object view)
      {
         // Views report edits here, and the tree decides whether to record them as added or
         // modified.
         this.fTree.NotifyModified(view.Convert<AbstractView<TEntity>>());
      }

      #region IEnumerable<EntityTreeNode<TEntity,TKey>> Members

      public IEnumerator<EntityTreeNode<TEntity, TKey>> GetEnumerator()
      {
         // Loading waits until the first enumeration, so any query of the tree triggers the fetch
         // when needed.
         if (!this.fLoaded)
            this.FetchTree();

         foreach (EntityTreeNode<TEntity, TKey> node in this.fMap.Values)
         {
            yield return node;
         }
      }
      #endregion

      #region IEnumerable Members

      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.GetEnumerator();
      }
      #endregion

      /// <summary>
      /// 获取数据结果集
      /// </summary>
      private void FetchTree()
      {
         TEntity[] entities = this.fProxy.FetchTree(this.fRootLayer);
         foreach (TEntity entity in entities)
         {
            // Each fetched entity gets a new view index, so Dictionary.Add never meets a duplicate
            // key.
            EntityObjectView<TEntity> view = new EntityObjectView<TEntity>(this.fIndex++, this, entity);
            this.fMap.Add(view.Index, new EntityTreeNode<TEntity, TKey>(this.fTree, view));
         }

         this.fLoaded = true;
      }
   }
}
