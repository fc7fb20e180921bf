/*
 * Data-contract pair of a child table name and that table's changed data, so a master's save can
 * carry the deltas of each of its child tables.
 */
using System.Runtime.Serialization;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 一个子表的变化数据
    /// </summary>
    [DataContract]
    public class ChildDeltaData
    {
        public ChildDeltaData(string tableName, IChangedData changedData)
        {
            TableName = tableName;
            ChangedData = changedData;
        }

        /// <summary>
        /// 子表的名称
        /// </summary>
        [DataMember]
        public string TableName { get; private set; }

        /// <summary>
        /// 子表的变化数据
        /// </summary>
        [DataMember]
        public IChangedData ChangedData { get; private set; }
    }
}
