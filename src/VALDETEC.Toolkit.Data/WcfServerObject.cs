/*
 * Base for entities sent over WCF with DataContract serialization that can also apply changes to
 * child tables when saved. Before serializing, the reference list is asked to load its data. After
 * deserializing, the ChildData string, if present, is turned into a list of per-table change sets.
 * When the context saves the object, IUpdatingObject.OnUpdating runs interface processing and then
 * the subclass hook. It then routes each child change set to the ChildRelation registered for its
 * table in OnInitRelation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
   [Serializable]
   [DataContract(IsReference = true)]
   public abstract class WcfServerObject : BaseEntityObject, IUpdatingObject
   {
      /// <summary>
      /// The reference list is created only by the constructor, which DataContractSerializer does
      /// not run, so it is null on a deserialized instance; every method that uses it checks for
      /// null.
      /// </summary>
      [NonSerialized]
      private readonly ServerEntityReferenceList fRefList;
      [NonSerialized]
      private ChildDeltaDataList fChildDeltaList;
      [NonSerialized]
      private Boolean fInitRelations;
      /// <summary>
      /// Child relations keyed by table name, created on first use by InitRelations.
      /// </summary>
      [NonSerialized]
      private Dictionary<string, ChildRelation> fRelations;
      /// <summary>
      /// Serialized change data for child tables, carried through the ChildData data member.
      /// </summary>
      private String fChildData;

      protected WcfServerObject()
      {
         this.fRefList = new ServerEntityReferenceList(this);
      }

      #region IUpdatingObject 成员

      void IUpdatingObject.OnUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind)
      {
         // Order matters: interface processing comes first, then the subclass's own update, then
         // the child tables.
         this.OnInternalUpdating(context, objectSet, parent, kind);
         this.OnUpdating(context, objectSet, parent, kind);
         this.OnChildUpdating(context, objectSet, parent, kind);
      }

      #endregion

      [DataMember]
      internal String ChildData
      {
         get
         {
            return this.fChildData;
         }
         set
         {
            if (this.fChildData != value)
               this.fChildData = value;
         }
      }

      #region Overriden Methods
      [OnSerializing]
      private void OnSerializing(StreamingContext context)
      {
         // Reference data is loaded before writing; a deserialized instance has no list and skips
         // this step.
         if (this.fRefList != null)
            this.fRefList.LoadData();
      }

      [OnDeserialized]
      private void OnDeserialized(StreamingContext context)
      {
         // Without child data no relations are registered and the delta list stays null. Otherwise
         // the list is read from XML, restricted to the known simple changed-data types.
         if (!String.IsNullOrEmpty(this.fChildData))
         {
            this.InitRelations();
            this.fChildDeltaList = WcfUtil.Deserialize<ChildDeltaDataList>(this.fChildData, EntityTypeResolver.AllSimpleChangedDataTypes);
         }
      }

      private void InitRelations()
      {
         if (!this.fInitRelations)
         {
            // The dictionary exists before OnInitRelation runs, so AddChildRelation calls made
            // from it are kept; the flag makes registration happen only once.
            this.fRelations = new Dictionary<String, ChildRelation>();
            this.OnInitRelation();
            this.fInitRelations = true;
         }
      }

      protected internal virtual void OnChildUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind)
      {
         this.InitRelations();

         // Nothing to apply when no child data arrived.
         if (this.fChildDeltaList == null)
            return;

         ChildRelation relation;
         foreach (ChildDeltaData deltaData in fChildDeltaList)
         {
            // Each change set goes to the relation for its table; a table with no registered
            // relation raises a toolkit exception.
            if (this.fRelations.TryGetValue(deltaData.TableName, out relation))
               relation.UpdateChilds(context, deltaData.ChangedData);
            else
               TkDebug.ThrowToolkitException(String.Format(ObjectUtil.SysCulture, "{0}没有注册相应的ChildRelation对象", deltaData.TableName), this);
         }
      }

      protected internal virtual void OnInternalUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind)
      {
         //接口部分的处理
         IntfUtil.ProcessData(context, objectSet, kind, this);
      }

      /// <summary>
      /// 更新持久层
      /// </summary>
      protected virtual void OnUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind)
      {
      }

      protected virtual void OnInitRelation()
      {
      }

      #endregion

      public void AddEntityReference<T>(String relationShipName, String targetRoleName) where T : class
      {
         TkDebug.AssertArgumentNullOrEmpty(relationShipName, "relationShipName", this);
         TkDebug.AssertArgumentNullOrEmpty(targetRoleName, "targetRoleName", this);

         if (this.fRefList != null) fRefList.AddReference<T>(relationShipName, targetRoleName);
      }

      public System.Data.Objects.DataClasses.EntityReference<T> GetReference<T>(String relationShipName) where T : class
      {
         if (this.fRefList != null) return fRefList.GetReference<T>(relationShipName);
         return null;
      }

      public void InitializeReference<T>(String relationShipName, System.Data.Objects.DataClasses.EntityReference<T> value) where T : class
      {
         // A null value is ignored.
         if (value != null && fRefList != null) fRefList.SetReference<T>(relationShipName, value);
      }

      public void AddChildRelation(ChildRelation relation)
      {
         TkDebug.AssertArgumentNull(relation, "relation", this);

         // Before InitRelations has run there is no dictionary, so the relation is dropped. A
         // second relation for the same table is also ignored, and the first one stays.
         if (this.fRelations == null)
            return;

         if (!this.fRelations.ContainsKey(relation.TableName))
            this.fRelations.Add(relation.TableName, relation);
      }
   }
}
