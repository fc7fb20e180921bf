/*
 * Singleton entity search that builds a prefix LIKE condition on the searched field.
 */
using System;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Decoder
{
    class LikeEntitySearch : IEntitySearch, IEntityLinqSearch
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one.
        /// </summary>
        public static readonly IEntitySearch Search = new LikeEntitySearch();
        private LikeEntitySearch()
        { 
        }

        IParamBuilder IEntitySearch.Search(BaseEntityEasySearch easySearch, SearchField searchType, IFieldInfo fieldName, String fieldValue)
        {
            // Empty input adds no condition at all, so nothing is filtered out.
            if (String.IsNullOrEmpty(fieldValue))
            {
                return EntityParamBuilder.Empty;
            }
            // Input "abc" becomes LIKE 'abc%', which matches values beginning with abc.
            return EntityParamBuilder.CreateSingleSql(fieldName.FieldName, fieldName.DataType, "LIKE", fieldValue + "%");
        }

        public Boolean Compare(Object obj, BaseEntityEasySearch easySearch, SearchField searchType, String fieldValue)
        {
            if (String.IsNullOrEmpty(fieldValue))
            {
                return true;
            }
            return true;
        }
    }
}
