/*
 * Entity easy-search for code tables whose code and name fields are strings, built over a context
 * type and an entity type.
 */
using System;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 标准的CodeTableEntityEasySearch
    /// CodeField->System.String
    /// NameField->System.String
    /// </summary>
    /// <typeparam name="TContext">上下文类型</typeparam>
    /// <typeparam name="TEntity">实体对象类型</typeparam>
    public class StandardCodeTableEntityEasySearch<TContext, TEntity> : EntityEasySearch<TContext, TEntity>
        where TContext : TkObjectContext, new()
        where TEntity : BaseEntityObject
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public StandardCodeTableEntityEasySearch()
        {
            // Every instance uses the shared code-table search strategy instead of the default one
            // inherited from EntityEasySearch.
            Search = CodeTableEntitySearch.Search;
        }
    }
}
