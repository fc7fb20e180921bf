/*
 * Binds ChildRelation to a concrete child entity type T. The child table name is resolved from T
 * once, at construction. On each UpdateChilds call, the parent's related collection is looked up
 * by relationship and role name and passed to the shared UpdateChildData routine.
 */
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 表示对象对象与子对象表的关系。
    /// </summary>
    /// <typeparam name="T">子表对象的类型。</typeparam>
    public class ChildRelation<T> : ChildRelation
         where T : BaseEntityObject
    {
        /// <summary>
        /// 初始化 ChildRelation 类的新实例。
        /// </summary>
        /// <param name="parent">关系的父实体对象。</param>
        /// <param name="relationshipName">关系的名称。</param>
        /// <param name="targetRoleName">目标实体类型的角色名称。</param>
        public ChildRelation(BaseEntityObject parent, string relationshipName, string targetRoleName)
            : base(parent)
        {
            // The table name is fixed for the instance's lifetime; TableName returns this stored
            // value rather than recomputing it.
            fTableName = TableNameAttribute.GetTableName(typeof(T), true);
            RelationshipName = relationshipName;
            TargetRoleName = targetRoleName;
        }

        /// <summary>
        /// 获取当前实体类型的角色名称。
        /// </summary>
        public string TargetRoleName
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取关系的名称。
        /// </summary>
        public string RelationshipName
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取子表的名称。
        /// </summary>
        public override string TableName
        {
            get { return fTableName; }
        }

        private readonly string fTableName;

        /// <summary>
        /// 更新子对象集合发生变化的实体对象。
        /// </summary>
        /// <param name="context">数据操作的上下文。</param>
        /// <param name="changedData">被更新对象关联的变化数据。</param>
        public override void UpdateChilds(TkObjectContext context, IChangedData changedData)
        {
            // The cast requires Parent to implement IEntityWithRelationships, and the two names
            // must match a relationship in the entity model. The collection is fetched fresh on
            // every call and is not cached.
            var collection = ((IEntityWithRelationships)Parent).RelationshipManager.GetRelatedCollection<T>(RelationshipName, TargetRoleName);
            ChildRelation.UpdateChildData<T>(context, Parent, collection, changedData);
        }
    }
}
