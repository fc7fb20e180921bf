/*
 * Base for an untyped list that is always resizable and writable, serves as its own
 * ICollectionViewFactory and raises collection-change notifications. The IList indexer and
 * enumeration go to protected abstract GetItem, SetItem and GetInternalEnumerator, so subclasses
 * supply the storage. CreateView hands out the CollectionView property. Refresh empties the list
 * before refreshing that view. SaveChanges, CancelChanges and Search are empty virtual hooks.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace VALDETEC.Toolkit.Data {
    public abstract class AbstractViewList : IList, ICollectionViewFactory, INotifyCollectionChanged {
        /// <summary>
        /// Lock object created lazily on the first SyncRoot read.
        /// </summary>
        private object fSyncRoot;

        #region Collection Methods

        public abstract int Add(object value);

        public abstract void Clear();

        public abstract bool Contains(object value);

        public abstract int IndexOf(object value);

        public abstract void Insert(int index, object value);

        public abstract void Remove(object value);

        public abstract void RemoveAt(int index);

        #endregion Collection Methods

        #region Collection Members

        public abstract void CopyTo(Array array, int index);

        public abstract int Count { get; }

        public abstract ICollectionView CollectionView { get; }

        public abstract bool HasChanged { get; }

        #endregion Collection Members

        #region IList Members

        public bool IsFixedSize {
            get { return false; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        public abstract Type ItemType { get; }

        object IList.this[int index] {
            get { return GetItem(index); }
            set { SetItem(index, value); }
        }

        #endregion IList Members

        #region ICollection Members

        public bool IsSynchronized {
            get { return false; }
        }

        public object SyncRoot {
            get {
                // CompareExchange stores the new object only if the field is still null, so
                // concurrent first callers all get the same instance.
                if (fSyncRoot == null)
                    Interlocked.CompareExchange(ref fSyncRoot, new object(), null);
                return fSyncRoot;
            }
        }

        #endregion ICollection Members

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() {
            return GetInternalEnumerator();
        }

        #endregion IEnumerable Members

        protected abstract object GetItem(int index);

        protected abstract void SetItem(int index, object value);

        protected abstract IEnumerator GetInternalEnumerator();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raises CollectionChanged with the list as sender, and does nothing when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        public NewItemPlaceholderPosition PlaceholderPosition { get; set; }

        public virtual void SaveChanges(bool autoCommit) {

        }

        public virtual void CancelChanges(bool autoRefresh) {

        }

        public virtual void Search(IParamBuilder builder) {
        }

        /// <summary>
        /// The list is cleared before CollectionView refreshes, so the view rebuilds from an
        /// emptied list instead of the old items.
        /// </summary>
        public void Refresh() {
            Clear();
            CollectionView.Refresh();
        }

        public abstract IChangedData CreateEnumerableChangedData();


        #region ICollectionViewFactory Members

        /// <summary>
        /// Returns whatever CollectionView yields and builds no view of its own.
        /// </summary>
        public ICollectionView CreateView() {
            return CollectionView;
        }

        #endregion ICollectionViewFactory Members
    }
}
