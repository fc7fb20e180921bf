using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 记录数据的修改
    /// </summary>
    [ServiceKnownType(typeof(SimpleChangedData<>))]
    public interface IChangedData
    {
        /// <summary>
        /// 获取添加的记录
        /// </summary>
        IEnumerable AddedObjectData
        {
            // Non-generic view of the changes, for callers that lack the element type.
            // ServiceKnownType lets WCF deserialize a SimpleChangedData<> sent as this interface.
            get;
        }

        /// <summary>
        /// 获取修改的记录
        /// </summary>
        IEnumerable ModifiedObjectData
        {
            get;
        }

        /// <summary>
        /// 获取删除的记录
        /// </summary>
        IEnumerable DeletedObjectData
        {
            // IChangedData<T> adds typed forms of these three sets.
            get;
        }
    }

    /// <summary>
    /// 记录数据的修改
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    public interface IChangedData<T> : IChangedData
    {
        /// <summary>获取添加的记录</summary>
        IEnumerable<T> AddedData { get; }

        /// <summary>获取修改的记录</summary>
        IEnumerable<T> ModifiedData { get; }

        /// <summary>获取删除的记录</summary>
        IEnumerable<T> DeletedData { get; }
    }
}
