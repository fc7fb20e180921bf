using System.ComponentModel;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 字段布局的方式
    /// </summary>
    public enum FieldLayout
    {
        /// <summary>单位</summary>
        [Description("单位")]
        PerUnit,
        /// <summary>行</summary>
        [Description("行")]
        PerLine
    }
}
