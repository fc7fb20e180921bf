/*
 * Builds the query for a code-table-backed entity search. Unlike the classic routing, it always
 * uses the easy search's own id, name or pinyin field and ignores the field argument once it has
 * checked it for null. Pinyin text is upper-cased first.
 */
using System;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Decoder
{
    class CodeTableEntitySearch : IEntitySearch
    {
        public static readonly IEntitySearch Search = new CodeTableEntitySearch();

        private CodeTableEntitySearch()
        {
        }

        IParamBuilder IEntitySearch.Search(BaseEntityEasySearch easySearch, SearchField searchType, IFieldInfo fieldName, string fieldValue)
        {
            TkDebug.AssertArgumentNull(easySearch, "easySearch", this);
            TkDebug.AssertArgumentNull(fieldName, "fieldName", this);
            TkDebug.AssertArgumentNull(fieldValue, "fieldValue", this);

            switch (searchType)
            {
                case SearchField.Id:
                    return LikeEntitySearch.Search.Search(easySearch, searchType, easySearch.IdField, fieldValue);
                case SearchField.Name:
                    return SimpleEntitySearch.Search.Search(easySearch, searchType, easySearch.NameField, fieldValue);
                case SearchField.PY:
                    // The pinyin text is upper-cased with the system culture before the "like"
                    // search, so "zg" is searched as "ZG".
                    return LikeEntitySearch.Search.Search(easySearch, searchType, easySearch.PyField, fieldValue.ToUpper(ObjectUtil.SysCulture));
                default:
                    TkDebug.ThrowImpossibleCode(this);
                    return null;
            }
        }
    }
}
