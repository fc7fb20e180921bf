/*
 * Holds a serializable list of sort items that can be built from, and turned back into, a WPF
 * SortDescriptionCollection. The XML serializer reads SortList, while the data contract serializer
 * goes through InternalList. Both expose the same underlying list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VALDETEC.Toolkit.Xml;
using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 排序列集合。
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class SortCollection
    {
        /// <summary>
        /// 初始化 SortCollection 类的新实例。
        /// </summary>
        public SortCollection()
        {
            fList = new List<SortItem>();
        }

        /// <summary>
        /// 使用指定的排序集合初始化 SortCollection 类的新实例。
        /// </summary>
        /// <param name="sortCollection">排序集合。</param>
        public SortCollection(SortDescriptionCollection sortCollection)
        {
            // A null collection is rejected here, before Select would dereference it.
            VALDETEC.Toolkit.Sys.TkDebug.AssertArgumentNull(sortCollection, "sortCollection", null);
            fList = sortCollection.Select(item => new SortItem(item)).ToList();
        }

        /// <summary>
        /// 获取排序项集合。
        /// </summary>
        [ObjectXmlElement(IsMultiple = true, ObjectType = typeof(SortItem), LocalName = "Sort")]
        public IEnumerable<SortItem> SortList
        {
            get { return fList; }
        }

        /// <summary>
        /// Data contract deserialization does not run a constructor, so fList is populated only
        /// through this setter, which replaces the list as a whole.
        /// </summary>
        [DataMember]
        internal List<SortItem> InternalList
        {
            get { return fList; }
            set { fList = value; }
        }

        /// <summary>
        /// 创建排序描述集合。
        /// </summary>
        /// <returns>排序描述集合。</returns>
        public SortDescriptionCollection CreateSortCollection()
        {
            // Items are added in list order, so the first SortItem becomes the primary sort key.
            var list = new SortDescriptionCollection();
            foreach (var item in fList)
                list.Add(item.CreateDescription());
            return list;
        }

        private List<SortItem> fList;
    }
}
