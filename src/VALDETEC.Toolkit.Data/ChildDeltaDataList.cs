/*
 * Serializable list of child-table deltas; AddChildDeltaData wraps a table name and its changed
 * data into one entry, with no check for names already added.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 所有子表的变化数据
    /// </summary>
    [CollectionDataContract]
    public class ChildDeltaDataList : List<ChildDeltaData>
    {
        /// <summary>
        /// 加入一个子表的变化数据
        /// </summary>
        public void AddChildDeltaData(string tableName, IChangedData changedData)
        {
            Add(new ChildDeltaData(tableName, changedData));
        }
    }
}
