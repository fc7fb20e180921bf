namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 工具包的常量
    /// </summary>
    public static class ToolkitConst
    {
        /// <summary>
        /// 工具包的名称
        /// </summary>
        public const string TOOLKIT = "VALDETEC Toolkit";

        /// <summary>
        /// 日期的格式
        /// </summary>
        public const string DATE_FMT_STR = "yyyy-MM-dd";
    }
}
