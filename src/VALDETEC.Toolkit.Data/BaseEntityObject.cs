/*
 * Base for entities that carry a link to their row's view: setting HasChanged to true tells that
 * view its row was modified. TableName is read from the table-name attribute of the runtime type,
 * so a derived class's attribute applies. The child-table indexer is virtual; this base reports an
 * error for any name, so only derived entities with child tables return a view.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Windows.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 工具包实体对象的基类
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class BaseEntityObject : EntityObject
    {
        /// <summary>
        /// NonSerialized keeps the view link and the change flag out of binary serialization, so a
        /// deserialized object starts with no view and the flag false.
        /// </summary>
        [NonSerialized]
        private IObjectView fObjectView;
        [NonSerialized]
        private bool fHasChanged;

        /// <summary>
        /// 子表的数据是否发生变化，变化时通知对象所在的列表这一行被修改了
        /// </summary>
        public bool HasChanged
        {
            get
            {
                return fHasChanged;
            }
            set
            {
                fHasChanged = value;
                // Only a change to true is forwarded, and only when a view is attached; clearing
                // the flag notifies nobody.
                if (value && fObjectView != null)
                    fObjectView.NotifyModified();
            }
        }

        /// <summary>
        /// 对象对应的视图
        /// </summary>
        public IObjectView ObjectView
        {
            get
            {
                return fObjectView;
            }
            set
            {
                fObjectView = value;
            }
        }

        /// <summary>
        /// 对象对应的表名
        /// </summary>
        public string TableName
        {
            get
            {
                return TableNameAttribute.GetTableName(GetType());
            }
        }

        /// <summary>
        /// 取得子表的视图，普通实体没有子表
        /// </summary>
        public virtual CollectionView this[string tableName]
        {
            get
            {
                TkDebug.ThrowToolkitException(string.Format(ObjectUtil.SysCulture, "类{0}没有表名为{1}的子表", GetType(), tableName), this);
                return null;
            }
        }
    }
}
