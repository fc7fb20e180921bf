/*
 * Defines an abstract link from a parent entity to one child table, plus a shared routine that
 * applies a change set to the parent's child collection in an Entity Framework object context.
 * Subclasses supply the table name and implement UpdateChilds, typically by handing the parent's
 * related collection to UpdateChildData. UpdateChildData processes added items, then modified
 * items, then deleted items. For each item it calls the item's IUpdatingObject hook, passing one
 * InternalObjectSet wrapper that is shared by every callback in the call.
 */
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 表示对象与子对象表的关系的基类。
    /// </summary>
    public abstract class ChildRelation
    {
        protected ChildRelation(BaseEntityObject parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// 关系的父实体对象
        /// </summary>
        public BaseEntityObject Parent { get; private set; }

        /// <summary>
        /// 子表的名称
        /// </summary>
        public abstract string TableName { get; }

        /// <summary>
        /// 更新子对象集合发生变化的实体对象。
        /// </summary>
        public abstract void UpdateChilds(TkObjectContext context, IChangedData changedData);

        /// <summary>
        /// 将变化数据保存到子对象集合：新增的加入集合，修改的附加并标记修改，删除的附加后删除。
        /// </summary>
        public static void UpdateChildData<T>(TkObjectContext context, BaseEntityObject parent,
            EntityCollection<T> collection, IChangedData changedData) where T : BaseEntityObject
        {
            // The typed set is used to attach existing items, and the wrapper around it is what
            // the per-item callbacks receive.
            ObjectSet<T> set = context.GetObjectSet<T>();
            IObjectSet objectSet = new InternalObjectSet<T>(set);
            foreach (T item in changedData.AddedObjectData)
            {
                collection.Add(item);
                // The hook runs after Add, so the new item is already in the parent's collection
                // when the callback sees it.
                OnUpdating(context, objectSet, parent, item, UpdateKind.Insert);
            }
            foreach (T item in changedData.ModifiedObjectData)
            {
                set.Attach(item);
                // Attach alone leaves the item Unchanged, so SaveChanges would skip it; forcing
                // Modified makes the item's update get written.
                context.ObjectStateManager.GetObjectStateEntry(item).ChangeState(EntityState.Modified);
                OnUpdating(context, objectSet, parent, item, UpdateKind.Update);
            }
            foreach (T item in changedData.DeletedObjectData)
            {
                set.Attach(item);
                // The hook runs before DeleteObject, while the item is attached but not yet marked
                // Deleted.
                OnUpdating(context, objectSet, parent, item, UpdateKind.Delete);
                context.DeleteObject(item);
            }
        }

        private static void OnUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent,
            BaseEntityObject item, UpdateKind kind)
        {
            // Items that do not implement IUpdatingObject are passed over with no callback.
            IUpdatingObject updating = item as IUpdatingObject;
            if (updating != null)
                updating.OnUpdating(context, objectSet, parent, kind);
        }
    }
}
