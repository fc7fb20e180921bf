/*
 * EasySearch over a database table. The constructor fixes the table, code and name columns. The
 * other properties hold the pinyin, info, order, filter, search method and extra output fields for
 * the code that runs the search.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.ConfigXml;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 数据库表的EasySearch
    /// </summary>
    public abstract class DbEasySearch : EasySearch
    {
        /// <summary>
        /// Extra fields are appended only through AddOtherFields; OtherFields exposes this same
        /// list, typed as IEnumerable.
        /// </summary>
        private readonly List<FieldItem> fOtherFields;

        protected DbEasySearch(string tableName, string codeField, string nameField)
        {
            TableName = tableName;
            CodeField = codeField;
            NameField = nameField;
            fOtherFields = new List<FieldItem>();
        }

        public string TableName { get; private set; }

        public string CodeField { get; private set; }

        public string NameField { get; private set; }

        public string PYField { get; set; }

        public string InfoField { get; set; }

        public string OrderBy { get; set; }

        public string FilterSql { get; set; }

        /// <summary>
        /// 检索方式
        /// </summary>
        public ISearch Search { get; set; }

        /// <summary>
        /// 其他输出的字段
        /// </summary>
        public IEnumerable<FieldItem> OtherFields
        {
            get
            {
                return fOtherFields;
            }
        }

        protected void AddOtherFields(IEnumerable<FieldItem> fields)
        {
            // AddRange throws ArgumentNullException for a null sequence.
            fOtherFields.AddRange(fields);
        }
    }
}
