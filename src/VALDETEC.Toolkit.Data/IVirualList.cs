using System.ComponentModel;
using System.Data;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 虚拟列表
    /// </summary>
    public interface IVirualList<T>
    {
        /// <summary>
        /// 添加新节点
        /// </summary>
        AbstractView<T> AddNew();

        /// <summary>
        /// 创建变更的数据
        /// </summary>
        IChangedData<T> CreateChangedData();

        /// <summary>
        /// 检查对象的状态
        /// </summary>
        EntityState GetStatus(object view);

        /// <summary>
        /// 结束添加新节点的操作
        /// </summary>
        /// <param name="success">添加是否成功</param>
        void FinishAddNew(bool success);

        /// <summary>
        /// 获取属性集合
        /// </summary>
        PropertyDescriptorCollection PropertyCollection
        {
            // Descriptors for binding T's properties. AddNew opens an add that FinishAddNew
            // closes, with success false reporting a failed add. Load and GetIndexOf convert
            // between data index and item. Sort reports its outcome as a bool.
            get;
        }

        /// <summary>
        /// 读取指定的节点
        /// </summary>
        /// <param name="dataIndex">指定的节点下标</param>
        T Load(int dataIndex);

        /// <summary>
        /// 获取指定节点的下标
        /// </summary>
        /// <param name="data">指定的节点</param>
        int GetIndexOf(T data);

        /// <summary>
        /// 对列表进行排序
        /// </summary>
        /// <param name="sortDesc">排序的规则</param>
        bool Sort(SortDescriptionCollection sortDesc);

        /// <summary>
        /// 执行条件查询
        /// </summary>
        /// <param name="builder">查询的条件</param>
        void Search(IParamBuilder builder);

        /// <summary>
        /// 进入编辑状态
        /// </summary>
        void EnterEditStatus();

        /// <summary>
        /// 通知Entity对象已修改
        /// </summary>
        /// <param name="view">EntityView</param>
        void NotifyModified(object view);
    }
}
