/*
 * Concrete virtual list over entity objects. EntityObjectView loads its entity only when Data is
 * first read, by asking its owner list, which reads the entity cache filled through the provider
 * factory. The list exposes property descriptors for the entity's properties plus one for each
 * related table. Search and sort swap the filter or sort settings, clear the list and let the next
 * query build a new provider; pending edits are saved, discarded or keep the old settings
 * depending on the user's answer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    public class EntityObjectView<T> : BaseObjectView<T> where T : BaseEntityObject, new()
    {
        private T fData;

        internal EntityObjectView(int index, IVirualList<T> parent, T data)
            : this(index, parent)
        {
            this.fData = data;
        }

        internal EntityObjectView(int index, IVirualList<T> parent)
            : base(index, parent)
        {
        }

        public override T Data
        {
            get
            {
                // Loaded once, on first access, and the entity is given this view as its
                // ObjectView.
                if (fData == null)
                {
                    fData = Owner.Load(Index);
                    fData.ObjectView = this;
                }
                return fData;
            }
        }
    }

    public class EntityObjectVirtualList<T> : BaseViewVirtualList<EntityObjectView<T>, T>, IListOperation where T : BaseEntityObject, new()
    {
        private readonly PropertyDescriptorCollection fPropertyCollection;
        private readonly IPageDataProviderFactory<T> fProviderFactory;

        /// <summary>
        /// The entity cache and CreateProvider both use the same factory.
        /// </summary>
        public EntityObjectVirtualList(IPageDataProviderFactory<T> providerFactory, int maxBlockCount, int blockSize)
            : base(new ObjectDataCache<T>(maxBlockCount, blockSize, providerFactory))
        {
            fProviderFactory = providerFactory;
            Type type = typeof(T);
            PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(type);
            fPropertyCollection = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor item in collection)
            {
                // Each entity property is exposed through an ObjectRefPropertyDescriptor that
                // wraps the original descriptor.
                fPropertyCollection.Add(new ObjectRefPropertyDescriptor<T>(item));
            }
            Attribute[] relations = Attribute.GetCustomAttributes(type, typeof(BaseTableRelationAttribute));
            foreach (var relation in relations)
            {
                BaseTableRelationAttribute relationAttribute = relation.Convert<BaseTableRelationAttribute>();
                // Each BaseTableRelationAttribute on the entity type adds a
                // RelationPropertyDescriptor for its table name.
                fPropertyCollection.Add(new RelationPropertyDescriptor(relationAttribute.TableName));
            }
        }

        public void Save(bool autoCommit)
        {
            SaveChanges(autoCommit);
        }

        public void Cancel(bool autoRefresh)
        {
            CancelChanges(autoRefresh);
        }

        public sealed override PropertyDescriptorCollection PropertyCollection
        {
            get
            {
                return fPropertyCollection;
            }
        }
        protected internal override EntityObjectView<T> NewVirtualView(int dataIndex)
        {
            return new EntityObjectView<T>(dataIndex, this);
        }

        protected override EntityObjectView<T> NewVirtualView(int dataIndex, object inner)
        {
            return new EntityObjectView<T>(dataIndex, this, inner as T);
        }

        public void Add(T item)
        {
            // Index -1 is only a placeholder; the base Add assigns the row's data index.
            this.Add(this.NewVirtualView(-1, item));
        }

        #region IListOperation 成员

        public override bool Sort(SortDescriptionCollection sortDesc)
        {
            // The old sort is restored if the user cancels, so the list keeps its previous order
            // and contents.
            SortDescriptionCollection backup = this.fSortDesCollection;
            this.fSortDesCollection = sortDesc;
            bool result = DoSearchOrSort();
            if (!result)
                fSortDesCollection = backup;
            return result;
        }

        public override void Search(IParamBuilder builder)
        {
            IParamBuilder backup = this.fBuilder;
            fBuilder = builder;
            // On success the new filter takes effect on the next query, and the view moves to the
            // first row and refreshes; on refusal the old filter is put back.
            if (DoSearchOrSort())
            {
                CollectionView.MoveCurrentToFirst();
                CollectionView.Refresh();
            }
            else
            {
                fBuilder = backup;
            }
        }

        private bool DoSearchOrSort()
        {
            IEditableCollectionView collectionView = this.CollectionView.Convert<IEditableCollectionView>();
            // Asks only when something is pending: tracked changes, an open new row or an open
            // item edit.
            if (HasChanged || collectionView.IsAddingNew || collectionView.IsEditingItem)
            {
                switch (CancelChanges())
                {
                    // None or Cancel abort; OK or Yes save with commit; No cancels the open edit,
                    // and the Clear that follows drops the tracked changes.
                    case MessageBoxResult.None:
                    case MessageBoxResult.Cancel:
                        return false;
                    case MessageBoxResult.OK:
                    case MessageBoxResult.Yes:
                        this.SaveChanges(true);
                        break;
                    case MessageBoxResult.No:
                        this.CancelChanges(false);
                        break;
                }
            }
            // Clearing drops the provider and the caches, so the next Count queries with the new
            // settings.
            this.Clear();
            return true;
        }

        #endregion

        private IParamBuilder fBuilder;

        private SortDescriptionCollection fSortDesCollection;

        protected override IPageDataProvider<T> CreateProvider()
        {
            // Builder and sort are null until Search or Sort sets them, and are passed to the
            // factory as they are.
            return fProviderFactory.Create(fBuilder, fSortDesCollection);
        }
    }
}
