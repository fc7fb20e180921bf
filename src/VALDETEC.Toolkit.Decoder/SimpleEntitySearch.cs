/*
 * Singleton entity search that turns the typed text into a substring LIKE condition on the
 * searched field.
 */
using System;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Decoder
{
    class SimpleEntitySearch : IEntitySearch
    {
        public static readonly IEntitySearch Search = new SimpleEntitySearch();
        private SimpleEntitySearch()
        {
        }

        IParamBuilder IEntitySearch.Search(BaseEntityEasySearch easySearch, SearchField searchType, IFieldInfo fieldName, String fieldValue)
        {
            // Empty input yields the empty builder, so no filter is added.
            if (String.IsNullOrEmpty(fieldValue))
            {
                return EntityParamBuilder.Empty;
            }
            // Input "ab" becomes LIKE '%ab%', matching "ab" anywhere in the value, not only at the
            // start.
            return EntityParamBuilder.CreateSingleSql(fieldName.FieldName, fieldName.DataType, "LIKE", String.Format(ObjectUtil.SysCulture, "%{0}%", fieldValue));
        }
    }
}
