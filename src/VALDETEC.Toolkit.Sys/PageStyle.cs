/*
 * Flag values combine by bitwise OR, e.g. Edit | Search equals 5.
 */
using System;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 页面的样式
    /// </summary>
    [Flags]
    public enum PageStyle
    {
        Edit = 1,
        ReadReview = 2,
        Search = 4
    }
}
