namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 字段的数据类型
    /// </summary>
    public enum XmlDataType
    {
        String,
        Int
    }
}
