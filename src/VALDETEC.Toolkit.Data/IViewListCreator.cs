using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 动态创建列表的接口
    /// </summary>
    public interface IViewListCreator: IListChanged
    {
        /// <summary>
        /// 表名
        /// </summary>
        string TableName
        {
            // Read-only. Changed comes from IListChanged, which this interface extends.
            get;
        }

        /// <summary>
        /// 创建视图
        /// </summary>
        /// <param name="builder">查询的条件</param>
        AbstractViewList CreateView(IParamBuilder builder);
    }
}
