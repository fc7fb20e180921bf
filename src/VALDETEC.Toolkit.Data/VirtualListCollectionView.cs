/*
 * Editable WPF collection view over a paged virtual list of row views. Positions are computed from
 * the list on each call: optional placeholder at the start, the row being added, the list rows,
 * optional placeholder at the end. List change events are shifted past the leading rows before
 * being forwarded. A refresh first lets the list sort or lets CancelChanges decide about unsaved
 * changes, and only then clears the list. At most one row is added or edited at a time, and a new
 * row joins the list only on CommitNew.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 虚拟列表的可编辑视图
    /// </summary>
    /// <typeparam name="TView">表示列表中一行记录的视图类型</typeparam>
    /// <typeparam name="TObject">实体类类型</typeparam>
    /// <remarks>
    /// 视图的行依次是：开头的新行占位符、正在添加的新行、列表的行、末尾的新行占位符。
    /// 数量和行都直接取自列表，从不通过枚举来计数。
    /// </remarks>
    public class VirtualListCollectionView<TView, TObject> : CollectionView, IEditableCollectionView
        where TView : AbstractView<TObject>
    {
        /// <summary>
        /// Every property whose value can change with the add or edit state; NotifyEditing raises
        /// all of them after each such change.
        /// </summary>
        private static readonly string[] EditingProperties = { "IsAddingNew", "CurrentAddItem",
            "IsEditingItem", "CurrentEditItem", "CanAddNew", "CanRemove", "CanCancelEdit" };

        private readonly BaseViewVirtualList<TView, TObject> fList;
        private readonly SortDescriptionCollection fSortDescriptions;
        /// <summary>
        /// Last sort the list accepted; a sort the list refuses is rolled back to this.
        /// </summary>
        private SortDescriptionCollection fAppliedSort;
        private NewItemPlaceholderPosition fPlaceholderPosition;
        private TView fNewItem;
        private TView fEditItem;
        /// <summary>
        /// True only while CommitNew adds the new row to the list, whose Add notification is then
        /// dropped because AddNew already announced the row.
        /// </summary>
        private bool fCommitting;
        private bool fRefreshing;
        /// <summary>
        /// Set by sort changes so the next refresh applies the sort instead of asking about unsaved
        /// changes.
        /// </summary>
        private bool fSortChanged;
        /// <summary>
        /// While true, edits to SortDescriptions made to roll back a refused sort do not start
        /// another refresh.
        /// </summary>
        private bool fRestoringSort;

        public VirtualListCollectionView(BaseViewVirtualList<TView, TObject> list)
            : base(list)
        {
            fList = list;
            fSortDescriptions = new SortDescriptionCollection();
            fAppliedSort = new SortDescriptionCollection();
            ((INotifyCollectionChanged)fSortDescriptions).CollectionChanged += SortDescriptionsChanged;
        }

        /// <summary>
        /// 列表有未保存的变更而视图要刷新时发生，由Result决定保存、放弃还是不刷新
        /// </summary>
        public event EventHandler<CancelChangesEventArgs> CancelChanges;

        #region 行和位置

        /// <summary>
        /// 开头的新行占位符和正在添加的新行所占的行数
        /// </summary>
        private int FrontCount
        {
            get
            {
                // Example: with the placeholder at the start and a row being added this is 2, so
                // list row 0 sits at view position 2.
                return FirstItemIndex + (fNewItem == null ? 0 : 1);
            }
        }

        /// <summary>
        /// 第一条数据行的位置（正在添加的新行也在这个位置）
        /// </summary>
        private int FirstItemIndex
        {
            get
            {
                return fPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning ? 1 : 0;
            }
        }

        public override int Count
        {
            get
            {
                int count = fList.Count + FrontCount;
                // Example: 5 list rows, placeholder at the start and a row being added give 7; 5
                // rows with the placeholder at the end and nothing being added give 6.
                return fPlaceholderPosition == NewItemPlaceholderPosition.AtEnd ? count + 1 : count;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                // Placeholders do not count; a view holding only the row being added is not empty.
                return fNewItem == null && fList.Count == 0;
            }
        }

        public override object GetItemAt(int index)
        {
            // Each leading slot either answers the index or shifts it down by one, so what remains
            // is a list index. Example: placeholder at the end and 3 list rows: index 3 is the
            // placeholder, index 1 is list row 1.
            if (fPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
            {
                if (index == 0)
                    return NewItemPlaceholder;
                index--;
            }
            if (fNewItem != null)
            {
                if (index == 0)
                    return fNewItem;
                index--;
            }
            if (fPlaceholderPosition == NewItemPlaceholderPosition.AtEnd && index == fList.Count)
                return NewItemPlaceholder;
            return fList[index];
        }

        public override int IndexOf(object item)
        {
            if (item == NewItemPlaceholder)
            {
                switch (fPlaceholderPosition)
                {
                    case NewItemPlaceholderPosition.AtBeginning:
                        return 0;
                    case NewItemPlaceholderPosition.AtEnd:
                        return Count - 1;
                    default:
                        return -1;
                }
            }
            if (item != null && item == fNewItem)
                return FirstItemIndex;
            TView view = item as TView;
            // Items that are not TView, and views not in the list, give -1 before the list's
            // IndexOf is asked.
            if (view == null || !fList.Contains(view))
                return -1;
            return fList.IndexOf(view) + FrontCount;
        }

        public override bool Contains(object item)
        {
            return IndexOf(item) >= 0;
        }

        protected override IEnumerator GetEnumerator()
        {
            if (fPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
                yield return NewItemPlaceholder;
            if (fNewItem != null)
                yield return fNewItem;
            foreach (TView view in fList)
                yield return view;
            if (fPlaceholderPosition == NewItemPlaceholderPosition.AtEnd)
                yield return NewItemPlaceholder;
        }

        /// <summary>
        /// 把位置限制在数据行的范围内，没有数据行时返回-1
        /// </summary>
        private int ToItemPosition(int position)
        {
            int first = FirstItemIndex;
            // The last data position excludes a trailing placeholder. Example: placeholder at the
            // start and 3 list rows give Count 4 and range 1..3, so 0 becomes 1 and 7 becomes 3.
            // With no rows at all, last falls below first and -1 is returned.
            int last = Count - (fPlaceholderPosition == NewItemPlaceholderPosition.AtEnd ? 2 : 1);
            position = Math.Min(Math.Max(position, first), last);
            return position < first ? -1 : position;
        }

        #endregion

        #region 当前项

        public override bool MoveCurrentToPosition(int position)
        {
            int count = Count;
            // Count is accepted as after-last and -1 as before-first. A placeholder target is
            // stepped over in the direction of travel: placeholder at the start, current 2, target
            // 0 becomes -1; placeholder at the end, 3 rows, current 1, target 3 becomes 4.
            TkDebug.AssertArgument(position >= -1 && position <= count, "position", string.Format(ObjectUtil.SysCulture,
                "位置{0}超出了视图的范围", position), this);
            // 跳过新行占位符
            if (position >= 0 && position < count && GetItemAt(position) == NewItemPlaceholder)
                position += position > CurrentPosition ? 1 : -1;
            // OKToChangeCurrent raises CurrentChanging and stops the move if a handler cancels it;
            // an unchanged, in-sync position does nothing.
            if ((position != CurrentPosition || !IsCurrentInSync) && OKToChangeCurrent())
                SetCurrentPosition(position, false);
            return CurrentPosition >= 0 && CurrentPosition < Count;
        }

        /// <summary>
        /// 把当前项移到指定位置，并发出当前项和集合的通知（CurrentChanging由调用者发出）
        /// </summary>
        private void SetCurrentPosition(int position, bool reset)
        {
            // Old values are captured first so NotifyCurrency raises property changes only for
            // what actually changed.
            object oldItem = CurrentItem;
            int oldPosition = CurrentPosition;
            bool oldBeforeFirst = IsCurrentBeforeFirst;
            bool oldAfterLast = IsCurrentAfterLast;

            // Positions outside 0..Count-1 leave no current item, marking before-first or
            // after-last; the Reset, when asked for, goes out before CurrentChanged.
            SetCurrent(position >= 0 && position < Count ? GetItemAt(position) : null, position);
            if (reset)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnCurrentChanged();
            NotifyCurrency(oldItem, oldPosition, oldBeforeFirst, oldAfterLast);
        }

        private void NotifyCurrency(object oldItem, int oldPosition, bool oldBeforeFirst, bool oldAfterLast)
        {
            if (oldItem != CurrentItem)
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentItem"));
            if (oldPosition != CurrentPosition)
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentPosition"));
            if (oldBeforeFirst != IsCurrentBeforeFirst)
                OnPropertyChanged(new PropertyChangedEventArgs("IsCurrentBeforeFirst"));
            if (oldAfterLast != IsCurrentAfterLast)
                OnPropertyChanged(new PropertyChangedEventArgs("IsCurrentAfterLast"));
        }

        #endregion

        #region 列表的变化

        /// <summary>
        /// 转发列表的CollectionChanged（列表的位置换成视图的位置）
        /// </summary>
        protected override void ProcessCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // List events carry list indexes, and adding FrontCount turns them into view
            // positions; only the first new or old item of an event is forwarded.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // 提交新行时，这一行已经在视图中了
                    if (!fCommitting)
                        OnItemAdded(args.NewItems[0], args.NewStartingIndex + FrontCount);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnItemRemoved(args.OldItems[0], args.OldStartingIndex + FrontCount);
                    break;
                // Reset and every other action clamp the current position into the rows that now
                // exist, raising CurrentChanging first and sending a Reset.
                default:
                    OnCurrentChanging();
                    SetCurrentPosition(ToItemPosition(CurrentPosition), true);
                    break;
            }
        }

        private void OnItemAdded(object item, int index)
        {
            int oldPosition = CurrentPosition;
            // An insert at or before the current position shifts it by one so the same item stays
            // current. Example: current 3, insert at 2 gives current 4.
            if (index <= oldPosition)
                SetCurrent(CurrentItem, oldPosition + 1);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            if (oldPosition != CurrentPosition)
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentPosition"));
        }

        private void OnItemRemoved(object item, int index)
        {
            int oldPosition = CurrentPosition;
            // A removal before the current position shifts it down by one; removing the current
            // row itself makes the row now at that position, clamped to the data rows, current.
            if (index < oldPosition)
                SetCurrent(CurrentItem, oldPosition - 1);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            if (index == oldPosition)
            {
                OnCurrentChanging();
                SetCurrentPosition(ToItemPosition(index), false);
            }
            else if (oldPosition != CurrentPosition)
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentPosition"));
        }

        #endregion

        #region 刷新和排序

        public override bool CanFilter
        {
            get
            {
                // 虚拟列表通过Search查询，不在视图中过滤
                return false;
            }
        }

        public override bool CanSort
        {
            get
            {
                return true;
            }
        }

        public override SortDescriptionCollection SortDescriptions
        {
            get
            {
                return fSortDescriptions;
            }
        }

        private void SortDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (fRestoringSort)
                return;
            // The flag makes the coming refresh apply the sort; RefreshOrDefer runs it now, or
            // when a DeferRefresh scope ends.
            fSortChanged = true;
            RefreshOrDefer();
        }

        /// <summary>
        /// 刷新视图。列表有变更时先询问是否保存
        /// </summary>
        public override void Refresh()
        {
            // Going through RefreshOrDefer makes a Refresh inside a DeferRefresh scope wait for
            // the scope's end.
            RefreshOrDefer();
        }

        protected override void RefreshOverride()
        {
            // 询问中保存数据时列表会再次刷新视图，由这里统一重新载入
            if (fRefreshing)
                return;
            fRefreshing = true;
            try
            {
                // The flag is read and cleared up front, so a sort change is handled once even if
                // this refresh is abandoned. False from ApplySort or ConfirmChanges leaves the
                // rows and the current item untouched.
                bool sortChanged = fSortChanged;
                fSortChanged = false;
                if (!(sortChanged ? ApplySort() : ConfirmChanges()))
                    return;
            }
            finally
            {
                fRefreshing = false;
            }

            OnCurrentChanging();
            // Clearing the list is the reload step. Before-first and after-last are kept,
            // after-last as the new Count, and any other position is clamped to the data rows,
            // with a Reset.
            fList.Clear();
            SetCurrentPosition(IsCurrentBeforeFirst ? -1 : IsCurrentAfterLast ? Count : ToItemPosition(CurrentPosition), true);
        }

        /// <summary>
        /// 列表有变更或者正在添加、编辑时，通过CancelChanges决定：保存、放弃，或者保留数据不刷新
        /// </summary>
        private bool ConfirmChanges()
        {
            // Nothing unsaved and no row being added or edited: the refresh goes ahead without
            // raising CancelChanges.
            if (!fList.HasChanged && !IsAddingNew && !IsEditingItem)
                return true;

            CancelChangesEventArgs e = new CancelChangesEventArgs();
            EventHandler<CancelChangesEventArgs> handler = CancelChanges;
            if (handler != null)
                handler(this, e);
            // Yes or OK calls the list's CommitChanges and then SaveChanges(true); No calls
            // CancelChanges(false); any other result, Cancel included, returns false and the
            // refresh stops.
            switch (e.Result)
            {
                case MessageBoxResult.Yes:
                case MessageBoxResult.OK:
                    fList.CommitChanges();
                    fList.SaveChanges(true);
                    return true;
                case MessageBoxResult.No:
                    fList.CancelChanges(false);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 按视图的排序规则让列表重新排序，取消时恢复原来的规则
        /// </summary>
        private bool ApplySort()
        {
            // The list is given a copy, separate from the collection the UI edits.
            SortDescriptionCollection sort = new SortDescriptionCollection();
            foreach (SortDescription item in fSortDescriptions)
                sort.Add(item);
            if (fList.Sort(sort))
            {
                fAppliedSort = sort;
                return true;
            }

            // Refused: the UI's sort collection is rebuilt from the last accepted rule, with the
            // handler muted so the rollback does not refresh again; finally unmutes it even if an
            // edit throws.
            fRestoringSort = true;
            try
            {
                fSortDescriptions.Clear();
                foreach (SortDescription item in fAppliedSort)
                    fSortDescriptions.Add(item);
            }
            finally
            {
                fRestoringSort = false;
            }
            return false;
        }

        #endregion

        #region IEditableCollectionView 成员

        public NewItemPlaceholderPosition NewItemPlaceholderPosition
        {
            get
            {
                return fPlaceholderPosition;
            }
            set
            {
                TkDebug.Assert(!IsAddingNew && !IsEditingItem, "正在添加或编辑数据时不能改变新行占位符的位置", this);
                if (fPlaceholderPosition == value)
                    return;

                fPlaceholderPosition = value;
                object item = CurrentItem;
                // The current item is kept and its position recomputed for the new layout; with no
                // item, after-last maps to the new Count and anything else to -1. Example: moving
                // from no placeholder to one at the start moves current list row 2 from position 2
                // to 3.
                int position = item != null ? IndexOf(item) : IsCurrentAfterLast ? Count : -1;
                SetCurrent(item, position);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                OnPropertyChanged(new PropertyChangedEventArgs("NewItemPlaceholderPosition"));
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentPosition"));
            }
        }

        public bool CanAddNew
        {
            get
            {
                return !IsEditingItem;
            }
        }

        public bool IsAddingNew
        {
            get
            {
                return fNewItem != null;
            }
        }

        public object CurrentAddItem
        {
            get
            {
                return fNewItem;
            }
        }

        public bool CanRemove
        {
            get
            {
                return !IsEditingItem && !IsAddingNew;
            }
        }

        public bool CanCancelEdit
        {
            get
            {
                return fEditItem != null;
            }
        }

        public bool IsEditingItem
        {
            get
            {
                return fEditItem != null;
            }
        }

        public object CurrentEditItem
        {
            get
            {
                return fEditItem;
            }
        }

        /// <summary>
        /// 向列表要一个新行，放在视图的数据行之前并设为当前项，提交前不加入列表
        /// </summary>
        public object AddNew()
        {
            // Any edit and any earlier new row are committed first, so at most one row is ever
            // being added or edited.
            if (IsEditingItem)
                CommitEdit();
            CommitNew();

            TView view = fList.AddNew().Convert<TView>();
            // fNewItem is set before the add is announced so Count, GetItemAt and IndexOf already
            // include the row at FirstItemIndex; the list itself does not hold the row until
            // CommitNew.
            fNewItem = view;
            view.BeginEdit();
            OnItemAdded(view, FirstItemIndex);
            NotifyEditing();
            MoveCurrentToPosition(FirstItemIndex);
            return view;
        }

        /// <summary>
        /// 把新行加入列表（由列表记为新增），并结束新行的编辑
        /// </summary>
        public void CommitNew()
        {
            TkDebug.Assert(!IsEditingItem, "正在编辑数据时不能提交新行", this);
            if (fNewItem == null)
                return;

            TView view = fNewItem;
            // Cleared before the list Add so the row is not counted both as the leading new row
            // and as a list row.
            fNewItem = null;
            // 先加入列表再结束编辑：加入时新行得到自己的序号，结束编辑时才能按这个序号记录修改
            fCommitting = true;
            try
            {
                fList.Add(view);
            }
            finally
            {
                fCommitting = false;
            }
            view.EndEdit();
            // FinishAddNew(true) here and FinishAddNew(false) in CancelNew tell the list whether
            // its new item was committed.
            fList.FinishAddNew(true);
            NotifyEditing();
        }

        /// <summary>
        /// 放弃正在添加的新行
        /// </summary>
        public void CancelNew()
        {
            TkDebug.Assert(!IsEditingItem, "正在编辑数据时不能取消新行", this);
            if (fNewItem == null)
                return;

            TView view = fNewItem;
            // Cleared before the removal is announced so OnItemRemoved computes positions without
            // the discarded row; if that row was current, the row now at its position becomes
            // current.
            fNewItem = null;
            view.CancelEdit();
            fList.FinishAddNew(false);
            OnItemRemoved(view, FirstItemIndex);
            NotifyEditing();
        }

        public void Remove(object item)
        {
            // The view raises no Remove event here; any notification comes from the list through
            // ProcessCollectionChanged.
            TkDebug.Assert(CanRemove, "正在添加或编辑数据时不能删除", this);
            fList.Remove(item);
        }

        public void RemoveAt(int index)
        {
            Remove(GetItemAt(index));
        }

        /// <summary>
        /// 开始编辑指定的行
        /// </summary>
        public void EditItem(object item)
        {
            TkDebug.AssertArgumentNull(item, "item", this);
            TkDebug.AssertArgument(item != NewItemPlaceholder, "item", "新行占位符不能编辑", this);
            if (IsAddingNew)
            {
                // The row being added is already in edit mode from AddNew, so editing it changes
                // nothing.
                if (item == fNewItem)
                    return;
                CommitNew();
            }
            // Commits any earlier edit, even one of this same item, before the new edit begins.
            CommitEdit();

            TView view = item.Convert<TView>();
            fEditItem = view;
            view.BeginEdit();
            NotifyEditing();
        }

        /// <summary>
        /// 结束编辑，由视图通知列表这一行被修改了
        /// </summary>
        public void CommitEdit()
        {
            TkDebug.Assert(!IsAddingNew, "正在添加新行时不能提交编辑", this);
            if (fEditItem == null)
                return;

            TView view = fEditItem;
            fEditItem = null;
            view.EndEdit();
            NotifyEditing();
        }

        public void CancelEdit()
        {
            TkDebug.Assert(!IsAddingNew, "正在添加新行时不能取消编辑", this);
            if (fEditItem == null)
                return;

            TView view = fEditItem;
            fEditItem = null;
            view.CancelEdit();
            NotifyEditing();
        }

        private void NotifyEditing()
        {
            // All seven names are raised every time, whether or not their values changed.
            foreach (string name in EditingProperties)
                OnPropertyChanged(new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
