/*
 * Field a search value targets; EasySearchUtil.ParseSearchValue picks one.
 */
namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 检索的字段
    /// </summary>
    public enum SearchField
    {
        Id,
        Name,
        PY
    }
}
