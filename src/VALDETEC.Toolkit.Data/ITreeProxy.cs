using System.Linq.Expressions;
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 按树形结构存储的对象列表数据代理
    /// </summary>
    public interface ITreeProxy<NodeEntity> where NodeEntity : IDbTreeNode
    {
        /// <summary>
        /// 抓取树型对象列表数据
        /// </summary>
        /// <param name="rootLayer">指定的树型根节点，用于过滤结果集</param>
        NodeEntity[] FetchTree(string rootLayer);

        /// <summary>
        /// 保存修改的对象列表
        /// </summary>
        void Save(IChangedData<NodeEntity> changedData);
    }
}
