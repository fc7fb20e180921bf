/*
 * The three kinds of change an object update can be: insert, update or delete.
 */
namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 对象更新的类型
    /// </summary>
    public enum UpdateKind
    {
        Insert,
        Update,
        Delete
    }
}
