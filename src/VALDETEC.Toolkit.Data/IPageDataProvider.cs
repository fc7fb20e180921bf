using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 分页数据
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    public interface IPageDataProviderFactory<T> : IPageDataProvider<T>
    {
        /// <summary>创建查询对象</summary>
        /// <param name="builder">查询条件</param>
        /// <param name="sortDesc">排序方式</param>
        IPageDataProvider<T> Create(IParamBuilder builder, SortDescriptionCollection sortDesc);
    }

    /// <summary>
    /// 分页数据
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    public interface IPageDataProvider<T>
    {
        /// <summary>
        /// 总数
        /// </summary>
        int Count
        {
            // Total across all pages, not one page. For example, Count 95 with pageSize 20 gives 5
            // pages, the last holding 15. IPageDataProviderFactory is itself a provider whose
            // Create yields another for new filter and sort.
            get;
        }

        /// <summary>
        /// 获取指定页的数据
        /// </summary>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">页大小</param>
        T[] FetchData(int pageIndex, int pageSize);

        /// <summary>
        /// 创建新的数据对象(用以支持新建对象的操作)
        /// </summary>
        T CreateNewItem();

        /// <summary>
        /// 获取指定节点的下标
        /// </summary>
        /// <param name="data">指定的节点</param>
        int IndexOf(T data);
    }
}
