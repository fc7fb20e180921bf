/*
 * Wraps an Entity Framework ObjectContext with a per-type registry of entity sets and adds helpers
 * for saving change sets, counting rows and running paged queries. Each entity type must be
 * registered with Add<T> before GetObjectSet, FetchData, Count or Query can use it. The registry
 * maps the type to its entity set name and to cached type data that supplies the default order.
 * Saving attaches the added, then the modified, then the deleted items, lets each IUpdatingObject
 * update itself, and then calls SaveChanges. The non-generic overloads reach the generic methods
 * through a helper type built by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    /// <summary>
    ///     包装EntityFramework的ObjectContext
    /// </summary>
    public abstract class TkObjectContext : ObjectContext {
        #region Fields

        /// <summary>
        /// This is built on the first CreateDbContext call and reused for every later DbContext
        /// from this context.
        /// </summary>
        private DbContextConfig fContextConfig;

        /// <summary>
        /// Keyed by CLR type; each type appears at most once.
        /// </summary>
        private readonly Dictionary<Type, EntityObjectData> fDictionary;

        private readonly EntityConfigItem fConfig;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="TkObjectContext" /> class.
        /// </summary>
        protected TkObjectContext(String defaultContainerName)
            : base("name=" + defaultContainerName, defaultContainerName) {
            fDictionary = new Dictionary<Type, EntityObjectData>();
            // This entity configuration is looked up by container name and passed into the
            // DbContextConfig built by CreateDbContext.
            fConfig = AbstractGlobalVariable.Current.GetInternalEntityConfig(defaultContainerName);
        }

        #endregion
        #region Properties

        internal IEnumerable<Type> EntityTypes {
            get {
                return fDictionary.Keys;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        ///     Adds the specified entity set.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">The entity set name.</param>
        public void Add<T>(String name) where T : EntityObject {
            TkDebug.AssertArgumentNullOrEmpty(name, "name", this);
            Type type = typeof(T);
            // Registering a type again is ignored, even when a different set name is given.
            if(fDictionary.ContainsKey(type)) {
                return;
            }

            // The type data is cached by the type's full name through CacheManager, so every
            // context that registers the type reuses the same object.
            EntityTypeData data = CacheManager.GetItem<EntityTypeData>(type.ToString(),
                EntityTypeCacheCreator.Creator, type);
            fDictionary.Add(type, new EntityObjectData(name, data));
        }

        public DbContext CreateDbContext() {
            // The SqlProvider and DbProvider plug-in factories are looked up only once per
            // context.
            if(fContextConfig == null) {
                var sqlFactory = PlugInFactoryManager.GetFactory<SqlProviderPlugInFactory>("SqlProvider");
                var dbfactory = PlugInFactoryManager.GetFactory<DbProviderPlugInFactory>("DbProvider");

                fContextConfig = new DbContextConfig(fConfig, dbfactory, sqlFactory);
            }

            // Each call returns a new DbContext on the provider connection that lies under the
            // entity connection. GetUniId disposes the one it gets with a using block.
            return new DbContext(fContextConfig, GetSourceConnection());
        }

        /// <summary>
        /// 获取数据集的名称。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public string GetEntityName<T>() where T : EntityObject {
            var objSet = GetObjectSet<T>();
            // For example, container "Db" and entity set "Users" give "Db.Users".
            return String.Format(ObjectUtil.SysCulture, "{0}.{1}", objSet.EntitySet.EntityContainer.Name, objSet.EntitySet.Name);
        }

        public String GetEntityName(Type type) {
            return ObjectSetHelper.CreateFromType(type).GetEntityName(this);
        }

        /// <summary>
        ///     Gets the entity set.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public ObjectSet<T> GetObjectSet<T>() where T : EntityObject {
            // An unregistered T makes GetObjectData throw a ToolkitException.
            return GetObjectData(typeof(T)).GetObjectSet<T>(this);
        }

        public ObjectQuery GetObjectSet(Type type) {
            return ObjectSetHelper.CreateFromType(type).GetObjectSet(this);
        }

        private abstract class ObjectSetHelper {
            private static readonly Type HelperType = typeof(ObjectSetHelper<>);

            public abstract ObjectQuery GetObjectSet(TkObjectContext context);

            public abstract String GetEntityName(TkObjectContext context);

            public static ObjectSetHelper CreateFromType(Type type) {
                // A type that does not derive from EntityObject breaks the helper's generic
                // constraint, and MakeGenericType throws.
                Type helperType = HelperType.MakeGenericType(type);
                return ObjectUtil.CreateObject(helperType) as ObjectSetHelper;
            }
        }

        private class ObjectSetHelper<T> : ObjectSetHelper
            where T : EntityObject {
            public override ObjectQuery GetObjectSet(TkObjectContext context) {
                return context.GetObjectSet<T>();
            }

            public override String GetEntityName(TkObjectContext context) {

                return context.GetEntityName<T>();
            }
        }

        #endregion
        #region private Methods

        private DbConnection GetSourceConnection() {
            var conn = Connection as EntityConnection;
            TkDebug.AssertNotNull(conn, String.Format(ObjectUtil.SysCulture,
                "存储的Connection必须是EntityConnection， 现在对象是{0}，不是EntityConnection。",
                Connection), this);
            // StoreConnection is the provider's own database connection that the EntityConnection
            // wraps.
            return conn.StoreConnection;
        }

        private EntityObjectData GetObjectData(Type type) {
            EntityObjectData data;
            if(fDictionary.TryGetValue(type, out data)) {
                return data;
            }

            throw new ToolkitException(String.Format(ObjectUtil.SysCulture, "类型{0}没有在Context中注册", type), this);
        }

        private void UpdatingObject<T>(ObjectSet<T> set, Object obj, UpdateKind kind) where T : EntityObject {
            var updatingObject = obj as IUpdatingObject;
            // Objects that do not implement IUpdatingObject are saved without any hook. The parent
            // is null because these are top-level items.
            if(updatingObject != null) {
                IObjectSet objectSet = new InternalObjectSet<T>(set);
                updatingObject.OnUpdating(this, objectSet, null, kind);
            }
        }

        private void InsertData<T>(ObjectSet<T> set, IEnumerable<T> data) where T : EntityObject {
            foreach(var item in data) {
                // The item is added first, so it is already tracked as Added when its hook runs.
                set.AddObject(item);
                UpdatingObject(set, item, UpdateKind.Insert);
            }
        }

        private void UpdateData<T>(ObjectSet<T> set, IEnumerable<T> data) where T : EntityObject {
            foreach(var item in data) {
                set.Attach(item);
                // Attach leaves the entity Unchanged. Changing the state to Modified makes
                // SaveChanges issue an update for it.
                ObjectStateManager.GetObjectStateEntry(item).ChangeState(EntityState.Modified);

                UpdatingObject(set, item, UpdateKind.Update);
            }
        }

        private void DeleteData<T>(ObjectSet<T> set, IEnumerable<T> data) where T : EntityObject {
            foreach(var item in data) {
                set.Attach(item);
                // The hook runs while the entity is attached and before DeleteObject marks it
                // deleted, so child deletions can be queued first.
                UpdatingObject(set, item, UpdateKind.Delete);

                DeleteObject(item);
            }
        }

        /// <summary>
        /// Matches sort names such as "CustomerRecord.Name" and captures the part before "Record",
        /// here "Customer".
        /// </summary>
        private static readonly Regex RecordRegex = new Regex(@"(?<FieldName>\w+)Record\.(\w+)", RegexOptions.Singleline);

        private static String GetOrder(SortDescription sort) {
            String fieldName = sort.PropertyName;
            Match match = RecordRegex.Match(fieldName);
            if(match.Success) {
                fieldName = match.Groups["FieldName"].Value;
            }

            // For example, "CustomerRecord.Name" descending becomes "it.Customer DESC", and "Age"
            // ascending becomes "it.Age". The "it" prefix is the default alias that ObjectQuery
            // uses in Entity SQL.
            return String.Format(ObjectUtil.SysCulture, "{0}.{1}{2}", "it", fieldName, sort.Direction == ListSortDirection.Ascending ? String.Empty : " DESC");
        }

        internal static String GetOrder(SortDescriptionCollection sort, String defaultOrder) {
            if(sort == null || sort.Count == 0) {
                // With no sort given, the registered default order is returned, and it may be
                // empty.
                return defaultOrder;
            } else if(sort.Count == 1) {
                return GetOrder(sort[0]);
            } else {
                var builder = new StringBuilder();

                Int32 index = 0;
                foreach(var item in sort) {
                    // Each key is formatted on its own and joined with ",", so two keys can give
                    // "it.A,it.B DESC".
                    builder.JoinStringItem(index++, GetOrder(item), ",");
                }

                return builder.ToString();
            }
        }

        #endregion

        /// <summary>
        /// 插入、更新或者删除数据。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="changedData">The changed data.</param>
        public void AttachData<T>(IChangedData<T> changedData) where T : EntityObject {
            AttachData(changedData.AddedData, changedData.ModifiedData, changedData.DeletedData);
        }

        /// <summary>
        /// 插入、更新或者删除数据。
        /// </summary>
        public void AttachData<T>(IEnumerable<T> addedData, IEnumerable<T> modifiedData, IEnumerable<T> deletedData)
            where T : EntityObject {

            // The set is resolved before any item is touched, so an unregistered T fails before
            // anything is attached.
            ObjectSet<T> set = GetObjectSet<T>();
            // Inserts, then updates, then deletes; a null collection skips its step.
            if(addedData != null) InsertData<T>(set, addedData);
            if(modifiedData != null) UpdateData<T>(set, modifiedData);
            if(deletedData != null) DeleteData<T>(set, deletedData);
        }

        /// <summary>
        /// 插入、更新或者删除数据。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="changedData">The changed data.</param>
        public void SaveData<T>(IChangedData<T> changedData) where T : EntityObject {
            AttachData(changedData);
            // A single SaveChanges call writes all three kinds of change.
            SaveChanges();
        }

        /// <summary>
        /// 插入、更新或者删除数据。
        /// </summary>
        public void SaveData<T>(IEnumerable<T> addedData, IEnumerable<T> modifiedData, IEnumerable<T> deletedData)
            where T : EntityObject {
            AttachData(addedData, modifiedData, deletedData);
            SaveChanges();
        }

        public Int32 Count<T>() where T : EntityObject {
            return Count<T>(null);
        }

        public Int32 Count<T>(IParamBuilder builder) where T : EntityObject {
            var set = GetObjectSet<T>();
            if(EntityParamBuilder.IsEmpty(builder)) {
                return set.Count();
            }

            // builder.Sql is an Entity SQL predicate that refers to rows as "it", and its
            // parameters come from the builder.
            return set.Where(builder.Sql, EntityParamBuilder.GetParams(builder)).Count();
        }

        public ObjectResult<T> FetchData<T>(IParamBuilder builder, SortDescriptionCollection sort, Int32 pageIndex,
            Int32 pageSize) where T : EntityObject {
            EntityObjectData typeData = GetObjectData(typeof(T));

            var set = typeData.GetObjectSet<T>(this);

            // An explicit sort wins over the type's default order.
            String order = GetOrder(sort, typeData.DefaultOrder);
            ObjectQuery<T> query;

            if(EntityParamBuilder.IsEmpty(builder)) {
                query = set;
            } else {
                query = set.Where(builder.Sql, EntityParamBuilder.GetParams(builder));
            }

            // A zero page index or page size means no skipping, so only ordering is applied.
            if(pageIndex == 0 || pageSize == 0) {
                if(!String.IsNullOrEmpty(order)) {
                    query = query.OrderBy(order);
                }
            } else {
                // Skip needs the order to page on. For example, pageIndex 2 and pageSize 20 skip
                // 40 rows, and Top then takes rows 41 to 60, so page indexes start at 0.
                query = query.Skip(order, "@skip__", new ObjectParameter("skip__", pageIndex * pageSize));
            }

            // A positive page size limits the row count, including on page 0, which returns the
            // first pageSize rows.
            if(pageSize > 0) {
                query = query.Top("@top__", new ObjectParameter("top__", pageSize));
            }

            // This option belongs to the whole context, so lazy loading stays off for later
            // queries as well.
            query.Context.ContextOptions.LazyLoadingEnabled = false;

            // NoTracking returns detached entities. To save them, they go back through AttachData,
            // which attaches them again.
            return query.Execute(MergeOption.NoTracking);
        }

        public T GetUniId<T>(String name) {
            using(var context = CreateDbContext()) {
                // Value<T> converts the returned id to the requested type.
                return context.GetUniId(name).Value<T>();
            }
        }

        public ObjectQuery<T> Query<T>(IParamBuilder builder) where T : EntityObject {
            var set = GetObjectSet<T>();
            if(EntityParamBuilder.IsEmpty(builder)) {
                // With no filter, the whole set is returned as a query that has not yet run.
                return set;
            }

            return set.Where(builder.Sql, EntityParamBuilder.GetParams(builder));
        }
    }
}
