/*
 * Read-only field description: name, data type, display name, and auto-increment and key flags.
 */
namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 字段的信息
    /// </summary>
    public interface IFieldInfo
    {
        string FieldName { get; }

        XmlDataType DataType { get; }

        string DisplayName { get; }

        bool IsAutoInc { get; }

        bool IsKey { get; }
    }
}
