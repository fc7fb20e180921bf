/*
 * Keeps one child reference per name for its owner, created on first request and returned on every
 * later one, plus a flag telling whether the owner is being serialized.
 */
using System.Collections.Generic;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 按名称管理对象的子实体引用
    /// </summary>
    public class ChildReferenceManager
    {
        private readonly Dictionary<string, object> fReferences;

        public ChildReferenceManager()
        {
            fReferences = new Dictionary<string, object>();
        }

        /// <summary>
        /// 取得名称对应的引用，没有时创建
        /// </summary>
        public ChildReference<T> GetEntityReference<T>(string name)
        {
            object reference;
            if (!fReferences.TryGetValue(name, out reference))
            {
                reference = new ChildReference<T>();
                fReferences.Add(name, reference);
            }
            // The stored object is cast back, so asking for a name that was first created with
            // another T throws InvalidCastException.
            return (ChildReference<T>)reference;
        }

        /// <summary>
        /// 所属对象是否正在序列化
        /// </summary>
        public bool IsSerializing { get; private set; }

        /// <summary>
        /// 设置所属对象是否正在序列化
        /// </summary>
        public void SetSerializingFlag(bool flag)
        {
            // Only this setter changes the flag; the manager never resets it by itself.
            IsSerializing = flag;
        }
    }
}
