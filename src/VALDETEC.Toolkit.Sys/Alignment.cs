/*
 * Horizontal alignment of a field within its control; Center is zero.
 */
namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 字段在控件中的对齐方式
    /// </summary>
    public enum Alignment
    {
        Center = 0,
        Left = 1,
        Right = 2
    }
}
