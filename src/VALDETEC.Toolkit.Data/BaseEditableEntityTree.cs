/*
 * Keeps an editable tree of entities whose position is encoded in Layer, a string of
 * three-character segments, so a node's ancestors are the prefixes of its Layer. Every lookup
 * filters the lazily loaded TreeVirtualList cache. Edits go through the views of cached nodes and
 * are recorded in a DataTracker. Save hands the tracked changes to the abstract
 * Save(IChangedData), then Refresh discards the cache so the next read refetches through
 * FetchTree. Only one operation may run at a time: AddChild and Modify move CurrentStatus out of
 * None, and Save or Cancel bring it back through Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
   /// <summary>
   /// 提供可编辑可更新的树结构集
   /// </summary>
   public abstract class BaseEditableEntityTree<TEntity, TKey> : BaseEntityTree<TEntity>, ITreeView, ITreeProxy<TEntity>
      where TEntity : BaseEntityObject, IDbTreeNode<TKey>, new()
   {
      private static readonly String MULTIPLE_OPERATION_MESSAGE = "针对集合数据的操作都必须是互斥的，同一时间不能出现多个正在进行的操作";

      /// <summary>
      /// Node cache; it calls back into this tree both as the ITreeProxy that fetches data and
      /// through NotifyModified.
      /// </summary>
      private readonly TreeVirtualList<TEntity, TKey> fCache;
      /// <summary>
      /// Collects added, modified and removed views until Save turns them into changed data; every
      /// Refresh clears it.
      /// </summary>
      private readonly DataTracker<AbstractView<TEntity>, TEntity> fTracker;
      private CollectionStatus fStatus;

      /// <summary>
      /// Node currently shown; fOldCurrent keeps the one it replaced so Cancel can restore it.
      /// </summary>
      private EntityTreeNode<TEntity, TKey> fCurrent;
      private EntityTreeNode<TEntity, TKey> fOldCurrent;

      /// <summary>
      /// Counter behind the temporary Ids of unsaved nodes; it restarts from zero on each Refresh.
      /// </summary>
      private EntityTreeNode<TEntity, TKey> fNewNode;
      private int fNewCount = 0;

      /// <summary>
      /// 初始化数据集
      /// </summary>
      /// <param name="rootLayer">树结构的根结点Layer值</param>
      protected BaseEditableEntityTree(String rootLayer)
      {
         this.fCache = new TreeVirtualList<TEntity, TKey>(this, rootLayer);
         this.fTracker = new DataTracker<AbstractView<TEntity>, TEntity>();
         this.fStatus = CollectionStatus.None;
      }

      #region BaseEntityTree<TEntity> Members

      /// <summary>
      /// 根据父结点的ID值获取子结点集合
      /// </summary>
      /// <param name="parentId">结点的父ID值</param>
      /// <returns>树结点节点的可枚举对象</returns>
      public override IEnumerable GetChildNodes(string parentId)
      {
         // The matches are wrapped in an ObservableCollection so callers get a mutable
         // ICollection; TreeVirtualList.AddChild and RemoveChild rely on that to edit a node's
         // cached Children.
         return new System.Collections.ObjectModel.ObservableCollection<EntityTreeNode<TEntity, TKey>>(this.TakeFromCache(innEntity => innEntity != null
            && innEntity.ParentId.Value() == parentId));
      }

      /// <summary>
      /// 获取需要显示的树节点
      /// </summary>
      /// <param name="id">结点的ID值</param>
      /// <returns>树节点Id对应的树节点的兄弟节点(包括其本身)、父结点， 再往上一级的直系父结点集合</returns>
      public override IEnumerable GetDisplayTreeNodes(String id)
      {
         TEntity entity = GetSingleEntity(id);
         String layer = entity.Layer;
         // Each tree level adds three characters to Layer, so a Layer of 9 characters is level 3.
         Int32 level = layer.Length / 3;
         // A node shallower than TopLevel yields an empty sequence.
         if (level < TopLevel) return Enumerable.Empty<EntityTreeNode<TEntity, TKey>>();

         List<String> regexs = new List<String>();
         // Builds one pattern per level, from TopLevel up to the parent's level, each an ancestor
         // prefix plus any three digits. For Layer 001002003 and TopLevel 1 this gives
         // ^(001\d{3}|001002\d{3})$, which matches the parent with its siblings and the node with
         // its siblings.
         for (Int32 i = TopLevel; i < level; i++)
         {
            regexs.Add(layer.Substring(0, i * 3) + @"\d{3}");
         }
         String pattern = String.Format(@"^({0})$", String.Join("|", regexs));
         var regEx = new System.Text.RegularExpressions.Regex(pattern);

         Predicate<TEntity> predicate = innEntity => innEntity != null
            && regEx.IsMatch(innEntity.Layer);

         return this.TakeFromCache(predicate);
      }

      /// <summary>
      /// 根据节点的ID获取树结构中的某个节点
      /// </summary>
      /// <param name="id">节点的Id</param>
      /// <returns>对应Id的树节点。对于Id不存在的情形，抛出异常</returns>
      public override ITreeNode GetTreeNode(String id)
      {
         // Scans the whole cache and loads it first if needed; the query runs twice, once for
         // Count and once for First.
         var nodes = from EntityTreeNode<TEntity, TKey> innNode in this.fCache
                    where innNode.Entity != null && innNode.Entity.Id.Value() == id
                    select innNode;
         TkDebug.Assert(nodes.Count() >= 1, String.Format("没有找到Id为{0}的树节点", id), this);
         return nodes.First();
      }

      /// <summary>
      /// 获取树结构节点的所有后代结点节点
      /// </summary>
      /// <param name="id">树节点的Id</param>
      /// <returns>原节点所有后代树节点集合的可枚举集合</returns>
      public override IEnumerable GetDescendants(String id)
      {
         TEntity entity = GetSingleEntity(id);

         // A node's descendants are the cached entities whose Layer starts with its own, and this
         // includes the node itself.
         Predicate<TEntity> predicate = innEntity => innEntity != null
            && (innEntity.Layer == entity.Layer
            || innEntity.Layer.StartsWith(entity.Layer));

         return this.TakeFromCache(predicate);
      }
      #endregion

      /// <summary>
      /// Same scan as GetTreeNode, but it returns the entity, for callers that only need its Layer.
      /// </summary>
      private TEntity GetSingleEntity(String id)
      {
         var resultColletion = from EntityTreeNode<TEntity, TKey> node in this.fCache
                               where node.Entity != null && node.Entity.Id.Value() == id
                               select node.Entity;
         TkDebug.Assert(resultColletion.Count() >= 1, String.Format("没有找到Id为{0}的树节点", id), this);
         return resultColletion.First();
      }

      /// <summary>
      /// Deferred query: the predicate runs, and the cache may load, only when the result is
      /// enumerated.
      /// </summary>
      private IEnumerable<EntityTreeNode<TEntity, TKey>> TakeFromCache(Predicate<TEntity> predicate)
      {
         return from EntityTreeNode<TEntity, TKey> node in this.fCache
                where predicate(node.Entity)
                select node;
      }

      #region ITreeView Members

      public object CurrentView
      {
         get
         {
            EntityTreeNode<TEntity, TKey> node = this.fCurrent;
            // Null when nothing is current; otherwise it is the node's view, which Save and Cancel
            // treat as the AbstractView being edited.
            return node == null ? null : node.View;
         }
      }

      public ITreeNode Current
      {
         get
         {
            return this.fCurrent;
         }
         set
         {
            // Remembers the previous node for Cancel and raises both Current and CurrentView,
            // since the view follows the node; a value that is not an EntityTreeNode becomes null.
            if (this.fCurrent != value)
            {
               this.fOldCurrent = this.fCurrent;

               this.fCurrent = value as EntityTreeNode<TEntity, TKey>;
               this.OnPropertyChanged("Current");
               this.OnPropertyChanged("CurrentView");
            }
         }
      }

      public CollectionStatus CurrentStatus
      {
         get
         {
            return this.fStatus;
         }
         private set
         {
            if (this.fStatus != value)
            {
               this.fStatus = value;
               this.OnPropertyChanged("CurrentStatus");
            }
         }
      }

      public void AddChild(ITreeNode node)
      {
         // Creates a new entity through the cache and gives it a temporary Id such as New.1 or
         // New.2 so it is distinct before saving. It then opens an edit and attaches the node
         // under node, or at the root when node is null. The status stays AddingNew until Save or
         // Cancel, so NotifyModified records the node's changes as an addition.
         TkDebug.Assert(CurrentStatus == CollectionStatus.None, MULTIPLE_OPERATION_MESSAGE, this);

         this.CurrentStatus = CollectionStatus.AddingNew;

         AbstractView<TEntity> newView = fCache.AddNew();
         TEntity newEntity = newView.Data;

         //为新结点设置唯一的Id值
         newEntity.Id = String.Format("New.{0}", ++fNewCount).Value<TKey>();
         newView.BeginEdit();

         fNewNode = new EntityTreeNode<TEntity, TKey>(this, newView);
         fCache.AddChild(node as EntityTreeNode<TEntity, TKey>, fNewNode);
         this.Current = this.fNewNode;
      }

      public void Modify(ITreeNode node)
      {
         TkDebug.Assert(CurrentStatus == CollectionStatus.None, MULTIPLE_OPERATION_MESSAGE, this);

         // While the status is EditingItem, changes reported to NotifyModified are recorded as
         // modifications until Save or Cancel.
         this.CurrentStatus = CollectionStatus.EditingItem;

         EntityTreeNode<TEntity, TKey> clicked = node as EntityTreeNode<TEntity, TKey>;
         clicked.View.BeginEdit();

         this.Current = node;
      }

      public void Delete(ITreeNode node, Boolean isRecursive)
      {
         TkDebug.Assert(CurrentStatus == CollectionStatus.None, MULTIPLE_OPERATION_MESSAGE, this);

         // Marks the node as removed, and with isRecursive every node below it as well, then
         // persists at once through Save.
         this.DoDelete(node, isRecursive);

         this.Save();
      }

      /// <summary>
      /// Children are found by parent Id in the cache, so the recursion walks the stored tree depth
      /// first and records each view as removed.
      /// </summary>
      private void DoDelete(ITreeNode root, Boolean isRecursive)
      {
         this.fTracker.Remove((root as EntityTreeNode<TEntity, TKey>).View);

         if (isRecursive)
         {
            var children = this.GetChildNodes(root.Id);
            foreach (ITreeNode node in children)
            {
               DoDelete(node, isRecursive);
            }
         }
      }

      /// <summary>
      /// Called by the cache when a view reports a change. The change is recorded as an addition or
      /// a modification according to the running operation, and ignored while the status is None.
      /// </summary>
      internal void NotifyModified(AbstractView<TEntity> view)
      {
         if (this.CurrentStatus == CollectionStatus.AddingNew)
            this.fTracker.Add(view);
         else if (this.CurrentStatus == CollectionStatus.EditingItem)
            this.fTracker.Modify(view);
      }

      public void Save()
      {
         AbstractView<TEntity> view = this.CurrentView as AbstractView<TEntity>;

         // The pending edit is committed only during an add or edit. The tracked changes then go
         // to the abstract Save, and the refresh drops all nodes so later reads reload from the
         // store.
         if (this.CurrentView != null && (this.CurrentStatus == CollectionStatus.AddingNew
            || this.CurrentStatus == CollectionStatus.EditingItem))
            view.EndEdit();

         this.Save(fTracker.CreateChangedData());

         this.Refresh();
      }

      public void Cancel()
      {
         AbstractView<TEntity> view = this.CurrentView as AbstractView<TEntity>;

         // Reverts the pending edit and restores the node that was current before it; Refresh then
         // discards tracked changes and cached nodes.
         if (this.CurrentView != null && (this.CurrentStatus == CollectionStatus.AddingNew
            || this.CurrentStatus == CollectionStatus.EditingItem))
            view.CancelEdit();

         this.Current = this.fOldCurrent;

         this.Refresh();
      }

      /// <summary>
      /// 刷新缓存
      /// </summary>
      public void Refresh()
      {
         // Returns the tree to idle: tracked changes and the temporary Id counter are reset and
         // the cache is marked unloaded. Clearing fRootNodes and raising RootNodes makes bound
         // views fetch the roots again.
         this.fTracker.Clear();
         this.CurrentStatus = CollectionStatus.None;
         this.fNewCount = 0;

         this.fCache.Refresh();
         this.fRootNodes = null;
         this.OnPropertyChanged("RootNodes");
      }

      public void MoveTop(ITreeNode sourceNode)
      {
         // A null destination means the root level.
         this.Move(sourceNode, null);
      }

      public void Move(ITreeNode sourceNode, ITreeNode destNode)
      {
         TkDebug.Assert(CurrentStatus == CollectionStatus.None, MULTIPLE_OPERATION_MESSAGE, this);

         EntityTreeNode<TEntity, TKey> source = sourceNode as EntityTreeNode<TEntity, TKey>;
         EntityTreeNode<TEntity, TKey> dest = destNode as EntityTreeNode<TEntity, TKey>;
         // A node below the root is detached from its parent's cached children; a parent left with
         // no children is marked as a leaf (IsLeaf 1).
         if (source.ParentId != this.RootParentId)
         {
            EntityTreeNode<TEntity, TKey> oldParent = source.Parent as EntityTreeNode<TEntity, TKey>;
            this.fCache.RemoveChild(oldParent, source);
            if (oldParent.ChildCount == 0)
               this.SetIsLeaf(oldParent, 1);
         }

         //新的Layer为目标结点的Layer加上其子结点中最大一段的下一段
         String destLayer = dest == null ? String.Empty : dest.Entity.Layer;
         // Finds the largest last segment among the destination's children. Source is excluded
         // because the cache still lists it under its old parent Id, which matters when it moves
         // within the same parent. Max yields null when there are no other children, which leads
         // to segment 000.
         String maxSegment = (from EntityTreeNode<TEntity, TKey> node in this.GetChildNodes(dest == null ? this.RootParentId : dest.Id)
                              where node != source
                              select node.Entity.Layer.Substring(node.Entity.Layer.Length - 3)).Max();
         this.fCache.AddChild(dest, source);
         // IsLeaf 0 is the value HasChildren reads as having children.
         if (dest != null)
            this.SetIsLeaf(dest, 0);
         // For destination Layer 001 with children 001000 and 001003, the new Layer is 001 plus
         // DbTreeUtil.AddLayer("003"); SetLayer also rewrites the prefixes of the descendants.
         this.SetLayer(source, destLayer + (maxSegment == null ? "000" : DbTreeUtil.AddLayer(maxSegment)));

         this.Save();
      }

      public void Sort(ITreeNode node, TreeNodeMoveDirection direct)
      {
         TkDebug.Assert(CurrentStatus == CollectionStatus.None, MULTIPLE_OPERATION_MESSAGE, this);

         EntityTreeNode<TEntity, TKey> current = node as EntityTreeNode<TEntity, TKey>;
         // Siblings are ordered by Layer; Up picks the previous one and Down the next, and at
         // either end the method returns without saving.
         List<EntityTreeNode<TEntity, TKey>> siblings = (from EntityTreeNode<TEntity, TKey> innNode in this.GetChildNodes(current.ParentId)
                                                         orderby innNode.Entity.Layer
                                                         select innNode).ToList();
         Int32 index = siblings.IndexOf(current) + (direct == TreeNodeMoveDirection.Up ? -1 : 1);
         if (index < 0 || index >= siblings.Count)
            return;

         EntityTreeNode<TEntity, TKey> other = siblings[index];
         // Swaps the two Layers, and SetLayer carries each node's descendants along. Moving 002 up
         // among 001, 002 and 003 gives it 001 and gives its sibling 002.
         String layer = current.Entity.Layer;
         this.SetLayer(current, other.Entity.Layer);
         this.SetLayer(other, layer);

         this.Save();
      }

      private void SetIsLeaf(EntityTreeNode<TEntity, TKey> node, Int16 isLeaf)
      {
         // The change is recorded as a modification whatever CurrentStatus is.
         node.Entity.IsLeaf = isLeaf;
         this.fTracker.Modify(node.View);
      }

      /// <summary>
      /// 设置结点的Layer，其后代结点的Layer随之改变
      /// </summary>
      private void SetLayer(EntityTreeNode<TEntity, TKey> rootNode, String layer)
      {
         // Only the old prefix length is replaced, so when Layer 002 becomes 001004 a descendant
         // 002001 turns into 001004001. The length is read before the first node is rewritten.
         Int32 length = rootNode.Entity.Layer.Length;
         this.fCache.Do(rootNode, true, innNode =>
         {
            innNode.Entity.Layer = layer + innNode.Entity.Layer.Substring(length);
            this.fTracker.Modify(innNode.View);
         });
      }
      #endregion

      #region ITreeProxy<TEntity> Members

      /// <summary>
      /// Supplied by subclasses: the cache calls FetchTree on its first enumeration after a
      /// Refresh, and Save() passes the tracked changes to Save.
      /// </summary>
      public abstract TEntity[] FetchTree(String rootLayer);

      public abstract void Save(IChangedData<TEntity> changedData);

      #endregion
   }
}
