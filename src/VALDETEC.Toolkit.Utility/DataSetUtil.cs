/*
 * Data helpers: one maps a CLR type to XmlDataType, and one runs a scalar query through a
 * DbContext command.
 */
using System;
using System.Data.Common;
using VALDETEC.Toolkit.Data;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// 数据集的工具类
    /// </summary>
    public static class DataSetUtil
    {
        /// <summary>
        /// 将类型转换为XmlDataType：整数类型为Int，其余为String
        /// </summary>
        public static XmlDataType ConvertTypeToXmlDataType(Type type)
        {
            // Unwraps Nullable<T> first, so int? maps to Int just like int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return XmlDataType.Int;
                // Every other type, including decimal, double, bool and DateTime, maps to String.
                default:
                    return XmlDataType.String;
            }
        }

        /// <summary>
        /// 在上下文的连接上执行SQL，返回第一行第一列
        /// </summary>
        public static object ExecuteScalar(string sql, DbContext context)
        {
            // The command is disposed once the scalar is read; ExecuteScalar returns null when the
            // query yields no rows.
            using (DbCommand command = context.CreateCommand(sql))
                return command.ExecuteScalar();
        }
    }
}
