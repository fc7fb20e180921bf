namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>实体对象的标识属性类型</summary>
    internal enum KeyType
    {
        /// <summary>Id为字符串</summary>
        StringId,

        /// <summary>Id为整数</summary>
        IntId,

        /// <summary>为实体字段Field</summary>
        Field
    }
}
