using System.Data;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 可序列化
    /// </summary>
    public interface ISerializable
    {
        /// <summary>
        /// 序列化处理
        /// </summary>
        /// <param name="state">对象的状态</param>
        void Serialize(EntityState state);
    }
}
