namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 查询条件的参数
    /// </summary>
    public class DbParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fieldName">参数名（字段名）</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="value">参数值</param>
        public DbParameter(string fieldName, XmlDataType dataType, object value)
        {
            FieldName = fieldName;
            DataType = dataType;
            FieldValue = value;
        }

        /// <summary>
        /// 参数名（字段名）
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public XmlDataType DataType { get; private set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public object FieldValue { get; private set; }
    }
}
