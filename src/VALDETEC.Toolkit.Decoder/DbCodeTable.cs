/*
 * Code table read from a database table. Fill builds a single SELECT that aliases the configured
 * code and name columns to CODE_VALUE and CODE_NAME and then appends any extra fields. It passes
 * the SQL to the selector under the registration name. The FilterSql, active-flag and ORDER BY
 * parts are added only when they are set.
 */
using System.Collections.Generic;
using System.Text;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 数据库表的代码表
    /// </summary>
    public abstract class DbCodeTable : CodeTable
    {
        private readonly List<FieldItem> fOtherFields;

        protected DbCodeTable(string tableName, string codeField, string nameField)
        {
            TableName = tableName;
            CodeField = codeField;
            NameField = nameField;
            fOtherFields = new List<FieldItem>();
        }

        public string TableName { get; private set; }

        public string CodeField { get; private set; }

        public string NameField { get; private set; }

        public string ActiveField { get; set; }

        public string FilterSql { get; set; }

        public string OrderBy { get; set; }

        protected void AddOtherField(FieldItem field)
        {
            fOtherFields.Add(field);
        }

        public override void Fill(SqlSelector selector, bool all)
        {
            StringBuilder sql = new StringBuilder();
            // With CodeField ID, NameField NAME, TableName T and nothing else set, the result is
            // SELECT ID CODE_VALUE, NAME CODE_NAME FROM T.
            sql.AppendFormat(ObjectUtil.SysCulture, "SELECT {0} CODE_VALUE, {1} CODE_NAME", CodeField, NameField);
            foreach (FieldItem field in fOtherFields)
                sql.Append(", ").Append(field.FieldName);
            sql.Append(" FROM ").Append(TableName);
            StringBuilder where = new StringBuilder();
            // Counts the WHERE conditions added so far; WHERE is written only when the count is
            // above zero.
            int index = 0;
            // FilterSql is wrapped in parentheses so an OR inside it cannot combine with the AND
            // added after it.
            if (!string.IsNullOrEmpty(FilterSql))
                where.JoinStringItem(index++, "(" + FilterSql + ")", " AND ");
            // The active-row condition applies only when all is false and ActiveField is set; all
            // true returns every row.
            if (!all && !string.IsNullOrEmpty(ActiveField))
                where.JoinStringItem(index++, ActiveField + " = 1", " AND ");
            if (index > 0)
                sql.Append(" WHERE ").Append(where);
            if (!string.IsNullOrEmpty(OrderBy))
                sql.Append(" ORDER BY ").Append(OrderBy);
            // The result table is named after Attribute.RegName, not TableName.
            selector.Select(Attribute.RegName, sql.ToString());
        }
    }
}
