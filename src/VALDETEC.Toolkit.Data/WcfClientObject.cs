/*
 * Base class for entities with detail collections that are sent over WCF. It creates one
 * CollectionViewItem for each BaseTableRelationAttribute on the concrete type and gathers their
 * pending changes into one serialized string. Initialize runs at construction and again before
 * deserialization, because its fields are not serialized. When the object is serialized, the
 * detail changes are collected into ChildDeltaList and written to ChildData. ServerEntityObject
 * turns that string back into deltas on the receiving side. Edit commits and cancels are forwarded
 * to every detail collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    /// <summary>
    ///     所有的基于WCF的对象的基类。
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class WcfClientObject : BaseEntityObject, IEditableObject, IDetailRelationable {
        #region Fields

        /// <summary>
        /// Keyed by the relation's table name; the indexer and SetViewListCreator look items up
        /// here.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, CollectionViewItem> fDictionary;

        [NonSerialized]
        private ChildDeltaDataList fChildDeltaList;

        /// <summary>
        /// This is the only field that is serialized, exposed through the ChildData data member.
        /// </summary>
        private string fChildData;

        [NonSerialized]
        private ChildReferenceManager fRefManager;

        #endregion
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="WcfClientObject" /> class.
        /// </summary>
        protected WcfClientObject() {
            Initialize();
        }

        #endregion
        #region Methods

        /// <summary>
        ///     Begins the edit.
        /// </summary>
        public void BeginEdit() { }

        /// <summary>
        ///     Cancels the edit.
        /// </summary>
        public void CancelEdit() {
            // Each detail collection cancels its own pending edits.
            foreach(var item in fDictionary.Values) {
                item.CancelEdit();
            }
        }

        /// <summary>
        ///     Ends the edit.
        /// </summary>
        public void EndEdit() {
            foreach(var item in fDictionary.Values) {
                item.EndEdit();
            }
        }

        public void SetViewListCreator(String tableName, IViewListCreator factory) {
            CollectionViewItem item;
            // An unknown table name is ignored without error.
            if(fDictionary.TryGetValue(tableName, out item)) {
                item.Factory = factory;
            }
        }

        #endregion
        #region Properties

        public ChildDeltaDataList ChildDeltaList {
            get {
                return fChildDeltaList;
            }
        }

        [DataMember]
        internal string ChildData {
            get {
                return fChildData;
            }
            set {
                if(fChildData != value)
                { fChildData = value; }
            }
        }

        /// <summary>
        ///     Gets the detail list by the specified table name.
        /// </summary>
        /// <value>The <see cref="CollectionView" /> instance.</value>
        public override CollectionView this[String tableName] {
            get {
                TkDebug.AssertArgumentNullOrEmpty(tableName, "tableName", this);

                CollectionViewItem item;
                if(fDictionary.TryGetValue(tableName, out item)) {
                    // The item builds or returns the view for this owner object.
                    return item.GetCollectionView(this);
                } else {
                    // A table with no relation attribute is reported through TkDebug. The null
                    // below is reached only if that call returns.
                    TkDebug.ThrowToolkitException(String.Format(ObjectUtil.SysCulture,
                        "类中没有标识表名为{0}的TableRelationAttribute", tableName), this);
                    return null;
                }
            }
        }

        #endregion

        #region Serialize Methods

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) {
            Initialize();
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context) {
            // The flag is set for the whole serialization and cleared again in OnSerialized.
            fRefManager.SetSerializingFlag(true);
            SetChildData();

            // The deltas are written with the same known types that ServerEntityObject uses to
            // read them back.
            fChildData = WcfUtil.Serialize(fChildDeltaList, EntityTypeResolver.AllSimpleChangedDataTypes);
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context) {
            fRefManager.SetSerializingFlag(false);
        }

        #endregion
        #region ChildReference

        protected ChildReference<T> GetEntityReference<T>(string name) where T : class {
            return fRefManager.GetEntityReference<T>(name);
        }

        protected void SetChildData() {
            // Clearing first keeps repeated calls from adding the same deltas twice.
            fChildDeltaList.Clear();
            foreach(var item in fDictionary.Values) {
                item.AddToDeltaDataList(fChildDeltaList);
            }
        }

        #endregion

        protected internal void Initialize() {
            fDictionary = new Dictionary<string, CollectionViewItem>();
            fChildDeltaList = new ChildDeltaDataList();
            fRefManager = new ChildReferenceManager();

            Type type = GetType();
            // This overload also returns attributes inherited from base classes. Two relations
            // with the same table name make Dictionary.Add throw.
            var attrs = Attribute.GetCustomAttributes(type, typeof(BaseTableRelationAttribute));
            foreach(var attr in attrs) {
                var relationAttribute = attr.Convert<BaseTableRelationAttribute>();
                fDictionary.Add(relationAttribute.TableName, new CollectionViewItem(this, relationAttribute));
            }
        }
    }
}
