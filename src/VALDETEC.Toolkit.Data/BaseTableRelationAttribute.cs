/*
 * Abstract attribute naming a child table; each subclass builds, from a master entity, the query
 * conditions that select that entity's child rows.
 */
using System;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 主表与子表关系的特性
    /// </summary>
    public abstract class BaseTableRelationAttribute : Attribute
    {
        protected BaseTableRelationAttribute(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>
        /// 子表的名称
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// 创建主表对象对应的子表查询条件
        /// </summary>
        public abstract IParamBuilder CreateRelation(BaseEntityObject obj);
    }
}
