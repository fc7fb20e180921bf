/*
 * Base class for database-backed entities; when the context saves one, it runs three update passes
 * in a fixed order and sends child changes to registered relations. The entity's own fields are
 * processed first, then the overridable OnUpdating hook runs, then each child delta is passed to
 * the ChildRelation registered for its table name through AddChildRelation. Child deltas travel as
 * the ChildData string and are rebuilt into ChildDeltaList after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    /// <summary>
    ///     所有的基于数据库的对象的基类。
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class ServerEntityObject : WcfClientObject, IUpdatingObject, ISerializable {
        #region Fields

        /// <summary>
        /// This map is not serialized, so it starts empty both after construction and after
        /// deserialization. A relation must be registered on the current instance before
        /// OnChildUpdating meets a delta for its table.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, ChildRelation> fRelations;

        #endregion
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ServerEntityObject" /> class.
        /// </summary>
        protected ServerEntityObject() {
            fRelations = new Dictionary<string, ChildRelation>();
        }

        #endregion

        #region IUpdatingObject Members

        /// <summary>
        /// 更新数据。
        /// </summary>
        void IUpdatingObject.OnUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind) {
            // 内部属性或字段自动修改。
            OnInternalUpdating(context, objectSet, parent, kind);
            // The hook runs after internal processing and before children are saved, so a subclass
            // sees its own fields already handled but child rows not yet written.
            OnUpdating(context, objectSet, parent, kind);
            // 子对象根据appendData修改。
            OnChildUpdating(context, objectSet, parent, kind);
        }

        #endregion

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) {
            // The constructor does not run during deserialization, so the map has to be created
            // here.
            fRelations = new Dictionary<string, ChildRelation>();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
            // A null or empty ChildData means no child changes were sent, and the list is left as
            // it is.
            if(!String.IsNullOrEmpty(ChildData)) {
                // The deltas are appended to ChildDeltaList using the same set of known types that
                // OnSerializing uses to write them.
                ChildDeltaList.AddRange(WcfUtil.Deserialize<ChildDeltaDataList>(ChildData, EntityTypeResolver.AllSimpleChangedDataTypes));
            }
        }

        #region ISerializable Members

        /// <summary>
        /// 序列化的时候需要调用这个方法，否则数据不会被序列化。
        /// </summary>
        public void Serialize(EntityState state) {
            // Rebuilds ChildDeltaList from the current detail collections.
            SetChildData();
        }

        #endregion
        #region Virutal Methods

        /// <summary>
        /// 分层分开保存子对象。
        /// </summary>
        protected internal virtual void OnChildUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent,
            UpdateKind kind) {

            ChildRelation relation;

            // Each delta carries a table name and its changed rows, and it is routed by that name.
            foreach(ChildDeltaData item in ChildDeltaList) {
                if(fRelations.TryGetValue(item.TableName, out relation)) {
                    relation.UpdateChilds(context, item.ChangedData);

                } else {
                    // A delta whose table has no registered relation is reported as an error
                    // through TkDebug, naming the table.
                    TkDebug.ThrowToolkitException(String.Format(ObjectUtil.SysCulture,
                        "{0}没有注册相应的ChildRelation对象", item.TableName), this);
                }
            }
        }

        protected internal virtual void OnInternalUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind) {
            // IntfUtil.ProcessData receives the context, the set and the kind of update, which
            // lets it act differently for insert, update and delete.
            IntfUtil.ProcessData(context, objectSet, kind, this);
        }

        protected virtual void OnUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind) {
        }

        #endregion

        /// <summary>
        /// 注册关联关系，便于动态添加关联类。用于更新子对象。
        /// </summary>
        /// <param name="relation">The relation.</param>
        public void AddChildRelation(ChildRelation relation) {
            TkDebug.AssertArgumentNull(relation, "relation", this);
            // Duplicate table names are ignored, so the first relation registered for a table
            // stays in place.
            if(!fRelations.ContainsKey(relation.TableName)) {
                fRelations.Add(relation.TableName, relation);
            }
        }
    }
}
