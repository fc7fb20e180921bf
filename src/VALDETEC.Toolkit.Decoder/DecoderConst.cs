namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 代码表的常量
    /// </summary>
    public static class DecoderConst
    {
        /// <summary>
        /// 拼音字段的名称
        /// </summary>
        public const string PY_FIELD_NAME = "CODE_PY";
    }
}
