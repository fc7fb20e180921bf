/*
 * Gives the upper-case pinyin initials of text by placing each character's GB2312 code between the
 * first characters of each initial in the level-one block, and appends separated items to a
 * StringBuilder.
 */
using System.Text;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// 字符串的工具类
    /// </summary>
    public static class StringUtil
    {
        // GB2312一级汉字中每个拼音首字母开始的汉字
        private const string PY_START_CHARS = "啊芭擦搭蛾发噶哈击喀垃妈拿哦啪期然撒塌挖昔压匝";
        /// <summary>
        /// Holds 23 letters, one for each of the 23 characters of PY_START_CHARS at the same index;
        /// I, U and V have none.
        /// </summary>
        private const string PY_LETTERS = "ABCDEFGHJKLMNOPQRSTWXYZ";
        // GB2312一级汉字的结束编码（座之后）
        private const int PY_END = 0xD7FA;

        private static Encoding fGBEncoding;

        /// <summary>
        /// GB2312编码
        /// </summary>
        public static Encoding GBEncoding
        {
            get
            {
                if (fGBEncoding == null)
                    fGBEncoding = Encoding.GetEncoding("GB2312");
                return fGBEncoding;
            }
        }

        private static int GetGBCode(char c)
        {
            byte[] bytes = GBEncoding.GetBytes(c.ToString());
            // Two-byte codes are packed high byte first, e.g. bytes 0xB0 and 0xA1 give 45217;
            // characters encoded as a single byte give 0.
            return bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
        }

        /// <summary>
        /// 在StringBuilder中加入一项，除第一项外在前面加上分隔符
        /// </summary>
        public static void JoinStringItem(this StringBuilder builder, int index, string value, string joinStr)
        {
            // Index 0 marks the first item, so a loop passing its counter gets joinStr only
            // between items.
            if (index > 0)
                builder.Append(joinStr);
            builder.Append(value);
        }

        /// <summary>
        /// 取得文字的大写拼音首字母，不能识别的字符被略去
        /// </summary>
        public static string GetPY(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // ASCII letters and digits are kept upper-cased; other ASCII such as spaces and
                // punctuation is dropped.
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                        builder.Append(char.ToUpper(c, ObjectUtil.SysCulture));
                    continue;
                }
                int code = GetGBCode(c);
                // Codes below the first start character, including the 0 from single-byte results,
                // or at or past PY_END are skipped, which also keeps the loop below from going
                // under index 0.
                if (code < GetGBCode(PY_START_CHARS[0]) || code >= PY_END)
                    continue;
                // Searches down from the last start character for the first one whose code is not
                // above the character's code; that index gives the initial.
                int index = PY_START_CHARS.Length - 1;
                while (code < GetGBCode(PY_START_CHARS[index]))
                    --index;
                builder.Append(PY_LETTERS[index]);
            }
            return builder.ToString();
        }
    }
}
