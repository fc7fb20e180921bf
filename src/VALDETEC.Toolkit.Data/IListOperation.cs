using System.Linq.Expressions;
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 列表的操作对象
    /// </summary>
    public interface IListOperation
    {
        /// <summary>
        /// 保存对列表的操作
        /// </summary>
        /// <param name="autoCommit">是否自动确认保存</param>
        void Save(bool autoCommit);

        /// <summary>
        /// 取消对列表的操作
        /// </summary>
        /// <param name="autoRefresh">是否自动刷新列表</param>
        void Cancel(bool autoRefresh);

        /// <summary>
        /// 是否被更改
        /// </summary>
        bool HasChanged
        {
            // Read-only. Save(autoCommit) and Cancel(autoRefresh) are the members that act on
            // pending changes.
            get;
        }

        /// <summary>从数据库中重新载入数据 </summary>
        void Refresh();
    }
}
