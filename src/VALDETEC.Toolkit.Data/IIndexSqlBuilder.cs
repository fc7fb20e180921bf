using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 构造前后一条记录的查询语句
    /// </summary>
    public interface IIndexSqlBuilder<TEntity>
        where TEntity : System.Data.Objects.DataClasses.EntityObject,new()
    {
        /// <summary>
        /// 获取当前记录的前一条与后一条记录
        /// </summary>
        /// <param name="builder">查询的条件</param>
        /// <param name="sortDescrptions">排序规则</param>
        /// <param name="entity">当前的记录</param>
        string GetIndexSql(IParamBuilder builder, SortDescriptionCollection sortDescrptions, TEntity entity);
    }
}
