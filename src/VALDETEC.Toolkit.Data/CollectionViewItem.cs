/*
 * Builds one WPF CollectionView for a single child-table relation of a parent entity, caches it,
 * and forwards edit commit and cancel calls to it. A factory must be assigned before the first
 * GetCollectionView call. The view list that factory creates is kept so that AddToDeltaDataList
 * can later read its accumulated changes. Until a factory has been set and the view created, the
 * edit and delta methods do nothing.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.ComponentModel;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    class CollectionViewItem
    {
        public CollectionViewItem(BaseEntityObject parent, BaseTableRelationAttribute attribute)
        {
            fParent = parent;
            Attribute = attribute;
        }

        public BaseTableRelationAttribute Attribute
        {
            get;
            private set;
        }

        public IViewListCreator Factory
        {
            get
            {
                return fFactory;
            }
            set
            {
                // Assigning null or the same factory is ignored; once any factory has been set,
                // fIsUsed stays true.
                if (fFactory != value && value != null)
                {
                    fFactory = value;
                    fIsUsed = true;
                }
            }
        }

        private void ChildListChanged(object sender, ListChangedEventArgs e)
        {
            // Only change events with IsModified set raise the parent's flag, and nothing here
            // ever clears it.
            if (e.IsModified)
                fParent.HasChanged = true;
        }

        public CollectionView GetCollectionView(BaseEntityObject obj)
        {
            if (fCollectionView == null)
            {
                // In debug terms this fails fast, naming the table, when the view is requested
                // before a factory exists.
                TkDebug.AssertNotNull(Factory, string.Format(ObjectUtil.SysCulture, "没有给表名为{0}指定ICollectionViewFactory", Attribute.TableName), this);

                fList = Factory.CreateView(Attribute.CreateRelation(obj));
                // The handler is attached to the factory's Changed event, not the list's, and only
                // once, because this block runs only while no view is cached.
                fFactory.Changed += ChildListChanged;
                // Convert casts the created ICollectionView to CollectionView, and the assertion
                // below catches a null result.
                fCollectionView = fList.CreateView().Convert<CollectionView>();

                TkDebug.AssertNotNull(fCollectionView, string.Format(ObjectUtil.SysCulture, "类型为{0}的Creator没有创建相应的ICollectionView", Factory.GetType()), this);
            }
            return fCollectionView;
        }

        public void AddToDeltaDataList(ChildDeltaDataList list)
        {
            // A relation whose view was never built has no list, so it contributes no entry to the
            // delta list.
            if (fIsUsed && fList != null)
                list.AddChildDeltaData(Attribute.TableName, fList.CreateEnumerableChangedData());
        }


        public void BeginEdit()
        {
            if (fIsUsed && fCollectionView != null)
            {
            }
        }

        public void EndEdit()
        {
            if (fIsUsed && fCollectionView != null)
            {
                IEditableCollectionView view = fCollectionView as IEditableCollectionView;
                if (view == null)
                    return;

                // A pending new item is committed in preference to an in-progress edit; the view
                // cannot be in both states at once.
                if (view.IsAddingNew)
                    view.CommitNew();
                else if (view.IsEditingItem)
                    view.CommitEdit();
            }
        }

        public void CancelEdit()
        {
            if (fIsUsed && fCollectionView != null)
            {
                IEditableCollectionView view = fCollectionView as IEditableCollectionView;
                if (view == null)
                    return;

                // Mirrors EndEdit: a pending new item is discarded first; otherwise any
                // in-progress edit is rolled back.
                if (view.IsAddingNew)
                    view.CancelNew();
                else if (view.IsEditingItem)
                    view.CancelEdit();
            }
        }

        private IViewListCreator fFactory;
        private AbstractViewList fList;
        private CollectionView fCollectionView;
        private bool fIsUsed;
        private readonly BaseEntityObject fParent;
    }
}
