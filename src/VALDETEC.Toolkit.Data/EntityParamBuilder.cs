/*
 * Builds Entity SQL where-clauses paired with their named parameters, packaged as IParamBuilder
 * objects that InternalObjectSet later passes to ObjectQuery.Where. Private helpers format clause
 * text against the it alias, and public factories pair that text with matching DbParameter values,
 * so a parameter's name must equal the @name in its clause. LinkParamBuilder drops empty builders,
 * joins the rest with AND or OR and pools their parameters. At query time GetParams turns the
 * pooled list into ObjectParameter values. The pinyin builder adds a per-character range test
 * drawn from two letter-indexed tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Data.Objects;
using System.Data.Common;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 实体数据参数的生成器，使用Entity架构完成
    /// </summary>
    /// <remarks>
    /// 在写Sql拼合的时候要注意，如果参数没有传入并且又没有判断是否为空，这样的话也会被导入到输入参数
    /// 里边去
    /// </remarks>
    public static class EntityParamBuilder
    {
        #region Constants and Fields
        /// <summary>
        /// Initial StringBuilder capacity for the pinyin clause; it only avoids regrowth and does
        /// not limit length.
        /// </summary>
        private const int BUFFER_SIZE            = 1024;

        /// <summary>
        /// it is the default alias Entity SQL gives the current row in ObjectQuery builder methods
        /// such as Where and OrderBy, so every generated field reference is prefixed with it.
        /// </summary>
        internal const string SCHEMA            = "it";

        /// <summary>
        /// IsEmpty recognises this shared instance by reference, so passing Empty means no filter.
        /// </summary>
        public static readonly IParamBuilder Empty  = new InternalParamBuilder();

        #region 拼音查询变量
        /// <summary>
        /// Indexed by letter position, A at 0 through Z at 25; entry n pairs with entry n of
        /// fEndChars to give the low and high bound CreatePySql tests for that letter.
        /// </summary>
        private static string[] fStartChars =
        {
            "啊",
            "芭",
            "擦",
            "搭",
            "蛾",
            "发",
            "噶",
            "哈",
            "击",
            "击",
            "喀",
            "垃",
            "妈",
            "拿",
            "哦",
            "啪",
            "期",
            "然",
            "撒",
            "塌",
            "挖",
            "挖",
            "挖",
            "昔",
            "压",
            "匝"
        };

        private static string[] fEndChars =
        {
            "澳",
            "怖",
            "错",
            "堕",
            "贰",
            "咐",
            "过",
            "祸",
            "啊",
            "骏",
            "阔",
            "络",
            "穆",
            "诺",
            "沤",
            "瀑",
            "群",
            "弱",
            "所",
            "唾",
            "啊",
            "啊",
            "误",
            "迅",
            "孕",
            "座"
        };
        #endregion
        #endregion

        #region Static Methods
        // 字段 操作 值
        private static string CreateSingleSql(string fieldName, string oper, string paramName)
        {
            // For fieldName Name, oper = and paramName Name this yields (it.Name = @Name).
            return string.Format(ObjectUtil.SysCulture, "({0}.{1} {2} @{3})", SCHEMA, fieldName, oper, paramName);
        }

        private static string CreateBetweenSql(string fieldName)
        {
            // Parameter names are derived from the field: fieldName Age gives (it.Age BETWEEN
            // @Age1 AND @Age2), which is why the public overload names its two DbParameter values
            // Age1 and Age2.
            return string.Format(ObjectUtil.SysCulture, "({0}.{1} BETWEEN @{1}1 AND @{1}2)", SCHEMA, fieldName);
        }
        // 字段 值
        private static string CreateStartsWithSql(string fieldName, string paramName)
        {
            return string.Format(ObjectUtil.SysCulture, "StartsWith({0}.{1}, @{2})", SCHEMA, fieldName, paramName);
        }

        private static string CreateSubstringSql(string fieldName, int start, int length)
        {
            return string.Format(ObjectUtil.SysCulture, "Substring({0}.{1}, {2}, {3})", SCHEMA, fieldName, start, length);
        }

        private static string CreatePySql(string fieldName, string fieldValue)
        {
            StringBuilder builder = new StringBuilder(BUFFER_SIZE);
            int i = 1;
            // One range test per input character, each on the character at the same 1-based
            // position of the field; tests are joined with AND, so every typed letter must match.
            foreach (char vChar in fieldValue)
            {
                if (i > 1)
                    builder.Append(" AND ");
                char letter = char.ToUpper(vChar, ObjectUtil.SysCulture);
                int index = letter - 'A';
                string sChar;
                string eChar;
                // Characters outside A to Z after upper-casing, such as digits, fall back to the
                // bounds at index 0; for value "b1", position 1 uses index 1 and position 2 uses
                // index 0.
                if ((index >= 0) && (index < 26))
                {
                    sChar = fStartChars[index];
                    eChar = fEndChars[index];
                }
                else
                {
                    sChar = fStartChars[0];
                    eChar = fEndChars[0];
                }
                string subString = CreateSubstringSql(fieldName, i, 1);
                // Bounds are written as quoted literals rather than parameters, so this part of
                // the builder carries no DbParameter.
                builder.AppendFormat(ObjectUtil.SysCulture, "({0} BETWEEN '{1}' AND '{2}')", subString, sChar, eChar);
                ++i;
            }
            return builder.ToString();
        }
        #endregion

        #region Public Methods
        // 传入的fieldName和dataType是DataField的信息，paramName默认与fieldName相同
        public static IParamBuilder CreateSingleSql(string fieldName, XmlDataType dataType, string oper, 
            object value)
        {
            return CreateSingleSql(fieldName, dataType, oper, fieldName, value);
        }

        public static IParamBuilder CreateSingleSql(string fieldName, XmlDataType dataType, string oper, string paramName, 
            object value)
        {
            string resultSql = CreateSingleSql(fieldName, oper, paramName);
            DbParameter parameter = new DbParameter(paramName, dataType, value);
            return new InternalParamBuilder(resultSql, parameter);
        }

        public static IParamBuilder CreateBetweenSql(string fieldName, XmlDataType dataType, object value1, object value2)
        {
            string resultSql = CreateBetweenSql(fieldName);
            DbParameter parameter1 = new DbParameter(fieldName + "1", dataType, value1);
            DbParameter parameter2 = new DbParameter(fieldName + "2", dataType, value2);
            return new InternalParamBuilder(resultSql, parameter1, parameter2);
        }

        public static IParamBuilder CreateEqualSql(string fieldName, XmlDataType dataType, object value)
        {
            return CreateSingleSql(fieldName, dataType, "=", fieldName, value);
        }
        public static IParamBuilder CreateEqualSql(string fieldName, XmlDataType dataType, string paramName, object value)
        {
            return CreateSingleSql(fieldName, dataType, "=", paramName, value);
        }

        public static IParamBuilder CreateStartsWithSql(string fieldName, XmlDataType dataType, object value)
        {
            return CreateStartsWithSql(fieldName, dataType, fieldName, value);
        }

        public static IParamBuilder CreateStartsWithSql(string fieldName, XmlDataType dataType, string paramName, 
            object value)
        {
            string resultSql = CreateStartsWithSql(fieldName, paramName);
            DbParameter parameter = new DbParameter(paramName, dataType, value);
            return new InternalParamBuilder(resultSql, parameter);
        }

        public static IParamBuilder CreatePyBuilder(string fieldName, string value)
        {
            // The lower-case StartsWith test, the upper-case StartsWith test and the pinyin range
            // test are ORed, so a match on any of them qualifies. The suffixes 1 and 2 keep the
            // two StartsWith parameter names apart.
            IParamBuilder lowerBuilder = CreateStartsWithSql(fieldName, XmlDataType.String, fieldName + "1", 
                value.ToLower(ObjectUtil.SysCulture));
            IParamBuilder upperBuilder = CreateStartsWithSql(fieldName, XmlDataType.String, fieldName + "2", 
                value.ToUpper(ObjectUtil.SysCulture));
            IParamBuilder pyBuilder = CreateSql(CreatePySql(fieldName, value));
            return CreateParamBuilderWithOr(lowerBuilder, upperBuilder, pyBuilder);
        }

        public static IParamBuilder CreateSql(string sql)
        {
            TkDebug.AssertArgumentNullOrEmpty(sql, "sql", null);
            // A builder with SQL only and an empty parameter list, used where the clause embeds
            // its values as literals.
            return new InternalParamBuilder()
            {
                Sql = sql
            };
        }

        /// <summary>
        /// Shared by the AND and OR factories. Empty builders are skipped, and every kept builder's
        /// parameters are added to the result. Each kept clause gets an extra pair of parentheses
        /// before joining, so an OR group keeps its grouping when it is later ANDed. When all
        /// inputs are empty, the result's Sql is empty, so IsEmpty treats it as no filter.
        /// </summary>
        private static IParamBuilder LinkParamBuilder(IEnumerable<IParamBuilder> builders, StringBuilder builder, string linkOperator, int index)
        {
            int i = index;
            int j = 0;
            InternalParamBuilder resultParam = new InternalParamBuilder();
            foreach (IParamBuilder iParam in builders)
            {
                if (IsEmpty(iParam))
                    continue;
                string sql = iParam.Sql;
                TkDebug.AssertNotNullOrEmpty(sql, string.Format(ObjectUtil.SysCulture, "builders参数第{0}个IParamBuilder生成的Sql是空，这是不允许的", j), iParam);
                ++j;
                StringUtil.JoinStringItem(builder, i++, "(" + sql + ")", linkOperator);

                DbParameterList parameters = iParam.Parameters;
                TkDebug.Assert((parameters != null), string.Format(ObjectUtil.SysCulture, "builders参数第{0}个IParamBuilder调用的GetParameters返回是空，这是不允许的", j), iParam);
                resultParam.Parameters.Add(parameters);
            }
            resultParam.Sql = builder.ToString();
            return resultParam;
        }

        public static IParamBuilder CreateParamBuilder(IEnumerable<IParamBuilder> builders)
        {
            TkDebug.AssertArgumentNull(builders, "builders", null);
            return LinkParamBuilder(builders, new StringBuilder(), " AND ", 0);
        }

        public static IParamBuilder CreateParamBuilder(params IParamBuilder[] builders)
        {
            TkDebug.AssertArgumentNull(builders, "builders", null);
            // A single builder is returned as is, without re-wrapping and without the empty check.
            if (builders.Length == 1)
                return builders[0];
            return LinkParamBuilder(builders, new StringBuilder(), " AND ", 0);
        }

        public static IParamBuilder CreateParamBuilderWithOr(IEnumerable<IParamBuilder> builders)
        {
            TkDebug.AssertArgumentNull(builders, "builders", null);
            return LinkParamBuilder(builders, new StringBuilder(), " OR ", 0);
        }

        public static IParamBuilder CreateParamBuilderWithOr(params IParamBuilder[] builders)
        {
            TkDebug.AssertArgumentNull(builders, "builders", null);
            if (builders.Length == 1)
                return builders[0];
            return LinkParamBuilder(builders, new StringBuilder(), " OR ", 0);
        }

        public static ObjectParameter[] GetParams(IParamBuilder builder)
        {
            DbParameterList paramList = builder.Parameters;
            // The array is sized from Count and filled from List, so both must describe the same
            // parameters.
            ObjectParameter[] parameters = new ObjectParameter[paramList.Count];
            int i = 0;
            foreach (DbParameter item in paramList.List)
            {
                // FieldName becomes the ObjectParameter name and must match the @name used in the
                // builder's Sql.
                parameters[i++] = new ObjectParameter(item.FieldName, item.FieldValue);
            }
            return parameters;
        }

        // 把ListSingleDataPos的查询参数和使用TkDataTable的ProcessTableLayout的查询参数合并起来
        public static IParamBuilder MergeQueryBuilder(IParamBuilder builder1, IParamBuilder builder2)
        {
            IParamBuilder result;
            // Either input may be null: two nulls give null, one null gives the other unchanged,
            // and only two present builders are ANDed together.
            if (builder1 == null && builder2 == null)
                result = null;
            else if (builder1 == null)
                result = builder2;
            else if (builder2 == null)
                result = builder1;
            else
                result = CreateParamBuilder(builder1, builder2);
            return result;
        }

        public static bool IsEmpty(IParamBuilder builder)
        {
            // A non-null builder with null or empty Sql also counts as empty even if it holds
            // parameters, so such parameters are never sent.
            if (builder == null || builder == Empty)
                return true;
            if (string.IsNullOrEmpty(builder.Sql))
                return true;
            return false;
        }
        #endregion
    }
}
