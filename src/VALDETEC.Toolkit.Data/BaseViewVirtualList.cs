/*
 * Presents a paged, lazily loaded data source as a bindable list of row views, and tracks
 * additions, deletions and edits. Row positions go through fMap, which translates between
 * positions shown in the list and data indexes. Non-negative data indexes are served from a page
 * cache of placeholder views, and negative ones from fNewItemList, which holds rows added locally.
 * Views pull their entity through Load, which reads fDataCache, and the provider from
 * CreateProvider is built on the first Count and dropped by Clear. Every Add, Remove and
 * NotifyModified is recorded by DataTracker, whose Changed event, row status and change set the
 * list exposes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Linq;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 绑定列表模块的基类
    /// </summary>
    /// <typeparam name="TView">表示列表中一行记录的视图类型</typeparam>
    /// <typeparam name="TObject">实体类类型</typeparam>
    /// <remarks>
    /// 该类主要实现对数据进行缓冲处理，同时对增删改操作进行跟踪
    /// </remarks>
    public abstract class BaseViewVirtualList<TView, TObject> : AbstractViewVirtualList<TObject>, IList<TView>, IListChanged
        where TView : AbstractView<TObject>
    {
        /// <summary>
        /// Page provider for fDataStubCache. Instead of querying, it makes one placeholder view per
        /// data index through the parent's NewVirtualView, so the stub cache holds views whose
        /// entities are loaded separately.
        /// </summary>
        private class DataStubPageDataProvider : IPageDataProvider<TView>
        {
            private readonly BaseViewVirtualList<TView, TObject> fParent;
            public DataStubPageDataProvider(BaseViewVirtualList<TView, TObject> parent)
            {
                fParent = parent;
            }

            public TView CreateNewItem()
            {
                // Stub pages never create new rows; new rows come from the parent's AddNew.
                return null;
            }

            public int Count
            {
                get
                {
                    // The list's row count comes from the entity provider through Count, not from
                    // this stub.
                    return -1;
                }
            }

            public TView[] FetchData(int pageIndex, int pageSize)
            {
                // Data indexes for a page are contiguous: with pageIndex 2 and pageSize 200 the
                // views cover data indexes 400 to 599.
                int start = pageIndex * pageSize;
                TView[] result = new TView[pageSize];
                for (int i = 0; i < pageSize; i++)
                {
                    result[i] = fParent.NewVirtualView(start + i);
                }
                return result;
            }

            public int IndexOf(TView data)
            {
                // A view's position in the stub source is its own data index.
                return data.Index;
            }
        }

        /// <summary>
        /// Passed to the stub cache as its page count limit and its page size.
        /// </summary>
        private const int MAX_PAGE_COUNT = 20;
        private const int DEFAULT_PAGE_SIZE = 200;
        /// <summary>
        /// Translates between list positions and data indexes and counts added and removed rows.
        /// The indexer, IndexOf, Add, Remove and Count all rely on it staying in step with
        /// fNewItemList.
        /// </summary>
        private readonly IndexMap fMap;
        /// <summary>
        /// Entity cache keyed by data index; Load reads from it.
        /// </summary>
        private readonly IDataCache<TObject> fDataCache;
        private readonly IDataCache<TView> fDataStubCache;
        /// <summary>
        /// Rows added through Add, keyed by their data index. The indexer looks a row up here only
        /// when that index is negative.
        /// </summary>
        private readonly IDictionary<int, TView> fNewItemList;

        private ICollectionView fCollectionView;
        /// <summary>
        /// Built on first use by Provider and reset to null by Clear, so the next read of Count
        /// builds a provider from the subclass's current settings.
        /// </summary>
        private IPageDataProvider<TObject> fProvider;
        private readonly DataTracker<TView, TObject> fTracker;

        /// <summary>
        /// Called from Provider when no provider exists, which is again the case after each Clear.
        /// </summary>
        protected abstract IPageDataProvider<TObject> CreateProvider();

        /// <summary>
        /// Creates a placeholder view for an existing data index; the stub cache calls it when it
        /// fills a page.
        /// </summary>
        protected internal abstract TView NewVirtualView(int dataIndex);
        /// <summary>
        /// Creates a view that wraps an object which is already available. AddNew uses it with data
        /// index -1, and Add replaces that index.
        /// </summary>
        protected abstract TView NewVirtualView(int dataIndex, object inner);

        protected BaseViewVirtualList(IDataCache<TObject> cache)
        {
            // A null cache fails here through TkDebug.
            TkDebug.AssertArgumentNull(cache, "cache", this);
            fMap = new IndexMap();
            fDataCache = cache;
            fDataStubCache = new ObjectDataCache<TView>(MAX_PAGE_COUNT, DEFAULT_PAGE_SIZE, new DataStubPageDataProvider(this));
            fNewItemList = new Dictionary<int, TView>();
            fTracker = new DataTracker<TView, TObject>();
        }

        #region IList<TView> 成员
        /// <summary>
        /// 获取指定视图在本列表中的位置索引
        /// </summary>
        /// <param name="item">指定的视图</param>
        /// <returns>视图对应的位置</returns>
        public int IndexOf(TView item)
        {
            // Works only from the view's data index, so the result does not depend on which cache
            // holds the view.
            int dataIndex = item.Index;
            return fMap.Map2VirtualIndex(dataIndex);
        }

        /// <summary>
        /// 不支持。通过该方法无法实现在指定位置进行插入操作。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, TView item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 获取指定位置的视图
        /// </summary>
        /// <param name="index">指定的位置</param>
        /// <returns>指定位置的视图</returns>
        public TView this[int index]
        {
            get
            {
                // Negative data indexes are rows added locally and come from fNewItemList; any
                // other index is served by the stub cache, which fetches a page of placeholders on
                // a miss.
                int dataIndex = fMap.Map2DataIndex(index);
                if (dataIndex < 0) return fNewItemList[dataIndex];
                return fDataStubCache.GetData(dataIndex);
            }
            set
            {
            }
        }

        #endregion

        #region ICollection<TView> 成员
        /// <summary>
        /// 往该列表中添加一个视图。添加后当前列表会增加一行记录。
        /// </summary>
        /// <param name="item">要添加的视图</param>
        /// <remarks>
        /// 添加后，所有视图的索引会发生改变
        /// </remarks>
        public void Add(TView item)
        {
            // The new row gets a data index one below fMap.CurrentNewItemIndex. This key stores it
            // in fNewItemList and identifies it in the tracker, so it must be set before both
            // calls; fMap.Add then records the extra row.
            item.Index = fMap.CurrentNewItemIndex - 1;
            fNewItemList[item.Index] = item;
            fTracker.Add(item);
            fMap.Add();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, 0));
        }

        /// <summary>
        /// 确定列表中是否包含指定的视图
        /// </summary>
        /// <param name="item">指定的视图</param>
        /// <returns>如果列表中包含该视图则返回true,否则返回false</returns>
        public bool Contains(TView item)
        {
            // Membership is decided by ownership, not by searching the rows: any view whose Owner
            // is this list counts, whatever its index.
            return item.Owner == this;
        }

        /// <summary>
        /// 不支持。无法通过该方法将本列表复制到另外一个数组
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(TView[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 从本列表中删除指定的视图
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(TView item)
        {
            if (!Contains(item)) return false;
            // The view's data index is mapped back to its list position, which the private Remove
            // needs for fMap and for the Remove notification.
            Remove(fMap.Map2VirtualIndex(item.Index), item);
            return true;
        }
        #endregion

        #region IEnumerable<TView> 成员
        /// <summary>
        /// 返回本列表的迭代器
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TView> GetEnumerator()
        {
            int count = this.Count; //当获取数量时，底层会执行查询，因此会初始化provider和matedata
            // The count read above is fixed for the whole loop, so rows added or removed during
            // enumeration change neither the number of iterations nor the bound.
            for (int i = 0; i < count; i++)
            {
                yield return this[i];
            }
        }
        #endregion

        #region IListChanged成员
        /// <summary>
        /// 当列表发生增删改时发生该事件
        /// </summary>
        /// <remarks>
        /// 增删改的检测是通过DataTracker对象实现的，而不是CollectionChanged。
        /// 前者对变更的处理更加精确，而且有顺序性。
        /// </remarks>
        public event EventHandler<ListChangedEventArgs> Changed
        {
            add
            {
                // Handlers attach directly to the tracker, so they fire only when the tracked
                // changes go from none to some or back to none.
                fTracker.Changed += value;
            }
            remove
            {
                fTracker.Changed -= value;
            }
        }

        /// <summary>
        /// 获取或设置当退出页面时是否弹出编辑窗口提示
        /// </summary>
        public bool ShowCancelDialog
        {
            get;
            set;
        }

        #endregion

        private IPageDataProvider<TObject> Provider
        {
            get
            {
                // Null after construction and after Clear; the next access builds a provider
                // through CreateProvider.
                if (fProvider == null)
                    fProvider = CreateProvider();
                return fProvider;
            }
        }

        /// <summary>
        /// 确保指定的对象是类型TView的对象
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private TView AssertObject(object value)
        {
            TkDebug.AssertArgumentNull(value, "value", this);
            TView result = value as TView;
            // A value of any other type fails this assertion, with a message naming the value's
            // actual type.
            TkDebug.AssertNotNull(result, String.Format(ObjectUtil.SysCulture, "value不是AbstractView类型，当前对象是{0}类型", value.GetType()), this);
            return result;
        }

        /// <summary>
        /// 从列表中删除指定的行
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        private void Remove(int index, TView item)
        {
            // fMap.Remove turns the list position into the row's data index and drops the row from
            // the mapping. A negative result marks a locally added row, which is also removed from
            // fNewItemList, and the tracker either forgets an addition or records a deletion.
            int dataIndex = fMap.Remove(index);
            fTracker.Remove(item);
            if (dataIndex < 0) fNewItemList.Remove(dataIndex);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        /// <summary>
        /// 调整列表数量
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private int AdjustCount(int count)
        {
            // Provider count plus locally added rows minus removed rows: a provider count of 100
            // with 3 rows added and 2 removed gives 101.
            return count + fMap.NewItemCount - fMap.RemovedItemCount;
        }

        /// <summary>
        /// 通知该视图对象的某个属性发生了更新
        /// </summary>
        /// <param name="view"></param>
        public override void NotifyModified(object view)
        {
            // Registers an edit; a row the tracker already holds as added or modified keeps that
            // state.
            fTracker.Modify(view.Convert<TView>());
        }

        /// <summary>
        /// 判断数据是否已经被编辑过
        /// </summary>
        /// <returns></returns>
        /// <remarks>该方法会在窗口关闭时验证数据是否需要保存到数据库</remarks>
        public override bool HasChanged
        {
            get
            {
                return fTracker.HasChanged;
            }
        }


        public override Type ItemType
        {
            get { return typeof(TObject); }
        }

        #region AbstractViewVirtualList<TObject> 成员

        /// <summary>
        /// 添加新行
        /// </summary>
        /// <remarks>
        /// 该方法通常由WPF框架调用
        /// </remarks>
        public override AbstractView<TObject> AddNew()
        {
            // Wraps the provider's new entity in a view with data index -1. The view is not part
            // of the list until it is passed to Add, which replaces that index.
            return NewVirtualView(-1, Provider.CreateNewItem());
        }

        /// <summary>
        /// 把编辑过的数据拷贝进一个ChangedData中
        /// </summary>
        /// <returns>返回一个ChangedData对象，该对象包含被编辑过的数据，所有标记为新增、删除、修改</returns>
        public override IChangedData<TObject> CreateChangedData()
        {
            // The tracker builds fresh entity lists for added, modified and deleted rows and tells
            // each entity which state it is collected under.
            return fTracker.CreateChangedData();
        }

        public override EntityState GetStatus(object view)
        {
            // Rows the tracker does not hold report Unchanged.
            return fTracker.GetStatus(view.Convert<TView>());
        }

        public override TObject Load(int dataIndex)
        {
            return fDataCache.GetData(dataIndex);
        }

        public override int GetIndexOf(TObject data)
        {
            // Delegates to the provider and creates it first if none exists.
            return Provider.IndexOf(data);
        }
        #endregion

        #region IList 成员

        public override int Add(object value)
        {
            TView view = AssertObject(value);
            Add(view);
            int dataIndex = view.Index;
            // Returns the list position of the added row, found from the data index that Add
            // assigned.
            return fMap.Map2VirtualIndex(dataIndex);
        }

        /// <summary>
        /// 清空本列表
        /// </summary>
        /// <remarks>
        /// 清空后这个列表应该是一个新的列表，和原来的列表没有任何关系
        /// </remarks>
        public override void Clear()
        {
            // Drops the provider, both caches, the index mapping, the added rows and the tracked
            // changes, so the next Count queries a newly built provider. The tracker raises
            // Changed with false if it held any changes.
            fProvider = null;
            fDataCache.Clear();
            fDataStubCache.Clear();
            fMap.Clear();
            fNewItemList.Clear();
            fTracker.Clear();
        }

        public override bool Contains(object value)
        {
            return Contains(AssertObject(value));
        }

        public override int IndexOf(object value)
        {
            return IndexOf(AssertObject(value));
        }

        public override void Insert(int index, object value)
        {
            Insert(index, AssertObject(value));
        }

        public override void Remove(object value)
        {
            Remove(AssertObject(value));
        }

        public override void RemoveAt(int index)
        {
            // The view is fetched first because both the tracker and the Remove notification need
            // it.
            TView view = this[index];
            Remove(index, view);
        }
        #endregion

        #region ICollection 成员

        public override void CopyTo(Array array, int index)
        {
            // Only a TView[] passes the assertion; the call is then forwarded to the generic
            // CopyTo, which throws NotSupportedException.
            TView[] result = array as TView[];
            TkDebug.AssertNotNull(result, "value不是AbstractView的数组类型", this);
            CopyTo(result, index);
        }

        public override int Count
        {
            get
            {
                // Reading Count creates the provider if needed, which is what starts the first
                // query.
                return AdjustCount(Provider.Count);
            }
        }
        #endregion

        public override ICollectionView CollectionView
        {
            get
            {
                // The view is built once. Its CancelChanges event is routed to the confirmation
                // dialog, so the view can ask whether pending edits should be saved.
                if (fCollectionView == null)
                {
                    VirtualListCollectionView<TView, TObject> view = new VirtualListCollectionView<TView, TObject>(this)
                    {
                        NewItemPlaceholderPosition = PlaceholderPosition
                    };
                    fCollectionView = view;
                    view.CancelChanges += new EventHandler<CancelChangesEventArgs>(CancelChanges);
                }
                return fCollectionView;
            }
        }

        private void CancelChanges(object sender, CancelChangesEventArgs e)
        {
            e.Result = CancelChanges();
        }

        protected MessageBoxResult CancelChanges()
        {
            // Asks only when ShowCancelDialog is set, with No as the default button. Otherwise the
            // answer is No, so callers such as DoSearchOrSort discard pending edits without
            // asking.
            if (ShowCancelDialog)
                return MessageBox.Show("数据正在编辑中，是否需要保存？", "保存...", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.No);
            return MessageBoxResult.No;
        }

        protected override object GetItem(int index)
        {
            return this[index];
        }

        protected override void SetItem(int index, object value)
        {
            // A value that is not a TView is passed on as null.
            this[index] = value as TView;
        }

        protected override System.Collections.IEnumerator GetInternalEnumerator()
        {
            return this.GetEnumerator();
        }

        public override IChangedData  CreateEnumerableChangedData()
        {
            // Returns the same typed change set through the non-generic interface.
            return CreateChangedData();
        }

        /// <summary>
        /// 提交对当前数据的变更
        /// </summary>
        public void CommitChanges()
        {
            // Finishes whichever edit is open in the collection view; a pending new row is
            // committed in preference to an item edit.
            IEditableCollectionView view = CollectionView as IEditableCollectionView;
            if (view == null) return;
            if (view.IsAddingNew)
                view.CommitNew();
            else if (view.IsEditingItem)
                view.CommitEdit();
        }

        /// <summary>
        /// 取消对当前数据的变更
        /// </summary>
        public override void CancelChanges(bool autoRefresh)
        {
            // Cancels the open new row or the open item edit.
            IEditableCollectionView view = CollectionView as IEditableCollectionView;
            if (view == null) return;
            if (view.IsAddingNew)
                view.CancelNew();
            else if (view.IsEditingItem)
                view.CancelEdit();
            // With autoRefresh, all tracked changes are also forgotten and the view is refreshed.
            if (autoRefresh)
                AcceptChanges();
        }

        /// <summary>
        /// 表示对当前数据的变更已经得到了确认，通常是在保存数据后进行调用
        /// </summary>
        public void AcceptChanges()
        {
            // Clearing the tracker makes HasChanged false and raises Changed with false if
            // anything was tracked; the refresh then re-reads the rows through the view.
            fTracker.Clear();
            CollectionView.Refresh();
        }
    }

    /// <summary>
    /// Carries the answer of the confirmation dialog back to the collection view that raised
    /// CancelChanges.
    /// </summary>
    public class CancelChangesEventArgs : EventArgs
    {
        public MessageBoxResult Result
        {
            get;
            set;
        }
    }
}
