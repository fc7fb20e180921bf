/*
 * Helpers for EasySearch: one sorts a typed search value into a field, and one adds a pinyin
 * column derived from CODE_NAME.
 */
using System.Data;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// EasySearch的工具类
    /// </summary>
    public static class EasySearchUtil
    {
        /// <summary>
        /// 按输入的内容判断检索的字段：含汉字为Name，全是字母为PY，其他为Id
        /// </summary>
        public static SearchField ParseSearchValue(string value)
        {
            // Order matters: a value containing Chinese characters is Name even if it also has
            // letters; "zs" gives PY and "001" gives Id.
            if (DecoderUtil.ContainsChineseLetter(value))
                return SearchField.Name;
            if (DecoderUtil.IsAllLetter(value))
                return SearchField.PY;
            return SearchField.Id;
        }

        /// <summary>
        /// 加入由CODE_NAME生成的拼音字段CODE_PY
        /// </summary>
        public static void CreatePyField(DataTable table)
        {
            // Columns.Add throws if the table already has a CODE_PY column, so call this once per
            // table; every row also needs a CODE_NAME column.
            DataColumn column = table.Columns.Add(DecoderConst.PY_FIELD_NAME, typeof(string));
            foreach (DataRow row in table.Rows)
                row[column] = StringUtil.GetPY(row["CODE_NAME"].ToString());
        }
    }
}
