/*
 * Builds the query for the classic entity search by routing each search type to another
 * IEntitySearch singleton. Ids use a "like" search, names use the simple search, and pinyin
 * depends on whether the entity declares a pinyin field. With one, it gets a "like" search on that
 * field; without, the classic pinyin builder runs on the field the caller passed.
 */
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    class ClassicEntitySearch:IEntitySearch
    {
        public static readonly IEntitySearch Search = new ClassicEntitySearch();

        private ClassicEntitySearch()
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
                    return LikeEntitySearch.Search.Search(easySearch, searchType, fieldName, fieldValue);
                case SearchField.Name:
                    return SimpleEntitySearch.Search.Search(easySearch, searchType, fieldName, fieldValue);
                case SearchField.PY:
                    // With no stored pinyin column, the caller's field (the name field when
                    // reached from EntityEasySearch) is handed to the builder that matches pinyin
                    // against it.
                    if (easySearch.PyField == null)
                        return ClassicPYEntitySearch.Search.Search(easySearch, searchType, fieldName, fieldValue);
                    return LikeEntitySearch.Search.Search(easySearch, searchType, easySearch.PyField, fieldValue);
                default:
                    TkDebug.ThrowImpossibleCode(this);
                    return null;
            }
        }
    }

    class ClassicPYEntitySearch : IEntitySearch
    {
        public static readonly IEntitySearch Search = new ClassicPYEntitySearch();
        private ClassicPYEntitySearch()
        {
        }

        IParamBuilder IEntitySearch.Search(BaseEntityEasySearch easySearch, SearchField searchType, IFieldInfo fieldName, string fieldValue)
        {
            // Empty or null text yields the shared empty builder instead of a pinyin condition.
            if (string.IsNullOrEmpty(fieldValue))
                return EntityParamBuilder.Empty;

            return EntityParamBuilder.CreatePyBuilder(fieldName.FieldName, fieldValue);
        }
    }
}
