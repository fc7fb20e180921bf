/*
 * Records, per data index, whether a row was added, modified or deleted, and folds later
 * operations on the same row into that record. fDataChangeTracker holds the state of every tracked
 * index. Three dictionaries, created lazily and flagged in fCurrentState, hold the views for each
 * state so that CreateChangedData can turn them into entity lists. Changed fires only when the
 * tracker goes from empty to non-empty or back to empty, and Clear resets everything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 用于对绑定列表的变化实现精确跟踪
    /// </summary>
    /// <typeparam name="TView">绑定列表一行记录对应的视图类型</typeparam>
    /// <typeparam name="TData">实体类型</typeparam>
    internal class DataTracker<TView, TData> : IListChanged where TView : AbstractView<TData>
    {
        /// <summary>
        /// The source for HasChanged and GetStatus; each data index appears here at most once.
        /// </summary>
        private readonly Dictionary<int, EntityState> fDataChangeTracker;
        /// <summary>
        /// Set of the states whose dictionaries exist. EntityState values are flags, so each state
        /// has its own bit.
        /// </summary>
        private EntityState fCurrentState;

        /// <summary>
        /// Each of these is null until the first row of its state is tracked, and becomes null
        /// again after Clear.
        /// </summary>
        private Dictionary<int, TView> fAddedData;
        private Dictionary<int, TView> fModifiedData;
        private Dictionary<int, TView> fDeletedData;

        public DataTracker()
        {
            fDataChangeTracker = new Dictionary<int, EntityState>();
            fCurrentState = EntityState.Unchanged;
        }

        /// <summary>
        /// 该事件不是WPF ListChanged事件的封装，而是对具体的数据行变化情况进行通知
        /// </summary>
        /// <remarks>
        /// 目前该事件只会通知两个事件
        /// 在数据追踪表由无到有时、由有到无时分别发生
        /// </remarks>
        public event EventHandler<ListChangedEventArgs> Changed;

        public bool HasChanged
        {
            get
            {
                return this.fDataChangeTracker.Count > 0;
            }
        }

        /// <summary>
        /// 根据状态类型获取状态对应的数据集
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private Dictionary<int, TView> GetChangedData(EntityState state)
        {
            // The dictionary is created first, so the switch does not return null for these three
            // states; any other state reaches ThrowImpossibleCode.
            ConfirmDictionary(state);
            switch (state)
            {
                case EntityState.Added:
                    return fAddedData;
                case EntityState.Deleted:
                    return fDeletedData;
                case EntityState.Modified:
                    return fModifiedData;
            }
            TkDebug.ThrowImpossibleCode(this);
            return null;
        }

        /// <summary>
        /// 确认状态对应的字典表已经初始化
        /// </summary>
        /// <param name="state"></param>
        private void ConfirmDictionary(EntityState state)
        {
            // A state whose bit is missing from fCurrentState has had no dictionary since the last
            // Clear. After the first Added row the Added bit is set, and later Added rows reuse
            // the same dictionary.
            if ((state & fCurrentState) != state)
            {
                switch (state)
                {
                    case EntityState.Added:
                        fAddedData = new Dictionary<int, TView>();
                        break;
                    case EntityState.Deleted:
                        fDeletedData = new Dictionary<int, TView>();
                        break;
                    case EntityState.Modified:
                        fModifiedData = new Dictionary<int, TView>();
                        break;
                }
                fCurrentState |= state;
            }
        }

        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="state"></param>
        /// <param name="item"></param>
        private void AddItem(EntityState state, TView item)
        {
            int itemIndex = item.Index;
            // The count is taken before inserting, so Changed with true fires only for the first
            // tracked row.
            int count = fDataChangeTracker.Count;
            fDataChangeTracker.Add(itemIndex, state);
            GetChangedData(state).Add(itemIndex, item);
            if (count == 0)
            {
                OnChanged(new ListChangedEventArgs(true));
            }
        }

        /// <summary>
        /// 从数据追踪表里移除指定的记录
        /// </summary>
        /// <param name="index"></param>
        /// <param name="state"></param>
        /// <remarks>
        /// 该方法实际上是撤销变更
        /// </remarks>
        private void RemoveItem(int index, EntityState state)
        {
            // Removal folds into the existing state. An added row is forgotten as if it had never
            // been added, which may leave the tracker empty; a modified row moves to the deleted
            // set and stays tracked.
            switch (state)
            {
                case EntityState.Added:
                    if (fDataChangeTracker.Remove(index))
                    {
                        GetChangedData(state).Remove(index);
                        if (fDataChangeTracker.Count == 0)
                            OnChanged(new ListChangedEventArgs(false));
                    }
                    break;
                case EntityState.Modified:
                    var modifyDictionary = GetChangedData(EntityState.Modified);
                    TView item = modifyDictionary[index];
                    modifyDictionary.Remove(index);
                    var deleteDictionary = GetChangedData(EntityState.Deleted);
                    deleteDictionary.Add(index, item);
                    fDataChangeTracker[index] = EntityState.Deleted;
                    break;
            }
        }

        /// <summary>
        /// 确认指定的记录是否已经辐射了state指定的状态
        /// </summary>
        /// <param name="item"></param>
        /// <param name="state"></param>
        /// <remarks>
        /// 因为数据会因为操作的先后顺序发生权重现象，尤其是删除
        /// 所以这个辐射表明的只是在之前已经被插入到数据追踪表的状态
        /// </remarks>
        private static void AssertState(TView item, EntityState state)
        {
            // Any state except Deleted passes, so a row already tracked as added or modified keeps
            // its first state; only a row tracked as deleted fails.
            TkDebug.Assert(state != EntityState.Deleted, String.Format(ObjectUtil.SysCulture, "Index为{0}的记录已经标记了Delete，操作非法", item.Index), item);
        }

        private static void ClearData(ref Dictionary<int, TView> dictionary)
        {
            // Clears and then drops the dictionary, so ConfirmDictionary will build a fresh one.
            if (dictionary != null)
                dictionary.Clear();
            dictionary = null;
        }

        /// <summary>
        /// Shared result for states that never had a dictionary.
        /// </summary>
        private static readonly List<TData> EmptyList = new List<TData>();
        private static List<TData> GetList(EntityState state, Dictionary<int, TView> dictionary)
        {
            if (dictionary == null) return EmptyList;
            List<TData> list = new List<TData>(dictionary.Count);
            foreach (var item in dictionary.Values)
            {
                var data = item.Data;
                list.Add(data);
                // Each entity that implements ISerializable is told which state it is being
                // collected under.
                ISerializable serializable = data as ISerializable;
                if (serializable != null)
                    serializable.Serialize(state);
            }
            return list;
        }

        /// <summary>
        /// 引发Changed事件
        /// </summary>
        /// <param name="e"></param>
        protected void OnChanged(ListChangedEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        public void Add(TView item)
        {
            EntityState state;
            // A row already tracked keeps its state; only an untracked row is recorded as added.
            if (fDataChangeTracker.TryGetValue(item.Index, out state))
            {
                AssertState(item, state);
            }
            else
            {
                AddItem(EntityState.Added, item);
            }
        }

        public void Modify(TView item)
        {
            EntityState state;
            // Editing a row that is already tracked keeps its earlier state, so an added row stays
            // added.
            if (fDataChangeTracker.TryGetValue(item.Index, out state))
                AssertState(item, state);
            else
                AddItem(EntityState.Modified, item);
        }

        public void Remove(TView item)
        {
            EntityState state;
            int index = item.Index;
            // An untracked row becomes deleted; a tracked one is folded by RemoveItem.
            if (fDataChangeTracker.TryGetValue(index, out state))
                RemoveItem(index, state);
            else
                AddItem(EntityState.Deleted, item);
        }

        public EntityState GetStatus(TView view)
        {
            EntityState state = EntityState.Unchanged;
            // Untracked rows report Unchanged.
            if (!fDataChangeTracker.TryGetValue(view.Index, out state))
                state = EntityState.Unchanged;
            return state;
        }

        public IChangedData<TData> CreateChangedData()
        {
            // The lists are built again on every call from the current dictionaries.
            return new SimpleChangedData<TData>(GetList(EntityState.Added, fAddedData), GetList(EntityState.Modified, fModifiedData), GetList(EntityState.Deleted, fDeletedData));
        }

        public void Clear()
        {
            // The count before clearing decides whether Changed with false is raised.
            int count = fDataChangeTracker.Count;
            fDataChangeTracker.Clear();
            fCurrentState = EntityState.Unchanged;
            ClearData(ref fAddedData);
            ClearData(ref fModifiedData);
            ClearData(ref fDeletedData);
            if (count > 0)
                OnChanged(new ListChangedEventArgs(false));
        }
    }
}
