/*
 * Exposes the string identity and display name shared by entities.
 */
namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 有标识和名称的实体
    /// </summary>
    public interface IEntity
    {
        string Id { get; }

        string Name { get; }
    }
}
