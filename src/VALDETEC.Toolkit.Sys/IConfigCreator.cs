/*
 * Creates an object of type T from configuration and given arguments.
 */
namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 由配置创建对象
    /// </summary>
    public interface IConfigCreator<T>
    {
        T CreateObject(params object[] args);
    }
}
