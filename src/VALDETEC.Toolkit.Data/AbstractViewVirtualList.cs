/*
 * Joins AbstractViewList with IVirualList<T>, adding typed operations that stay abstract here:
 * creating a row, loading by data index, locating data, sorting, status lookup and modification
 * notice.
 */
using System.ComponentModel;
using System.Data;

namespace VALDETEC.Toolkit.Data {
    public abstract class AbstractViewVirtualList<T> : AbstractViewList, IVirualList<T> {
        #region IVirualList<T> 成员

        /// <summary>
        /// FinishAddNew does nothing at this level.
        /// </summary>
        public void FinishAddNew(bool success) {
        }

        /// <summary>
        /// Puts the current item into edit mode when the view supports IEditableCollectionView.
        /// With no current item, or without that interface, it does nothing.
        /// </summary>
        public void EnterEditStatus() {
            var view = this.CollectionView as IEditableCollectionView;
            if(this.CollectionView.CurrentItem != null && view != null)
                view.EditItem(this.CollectionView.CurrentItem);
        }

        public abstract AbstractView<T> AddNew();

        public abstract IChangedData<T> CreateChangedData();

        public abstract EntityState GetStatus(object view);

        public abstract PropertyDescriptorCollection PropertyCollection { get; }

        public abstract T Load(int dataIndex);

        public abstract int GetIndexOf(T data);

        #endregion

        public abstract bool Sort(SortDescriptionCollection sortDesc);

        public abstract void NotifyModified(object view);
    }
}
