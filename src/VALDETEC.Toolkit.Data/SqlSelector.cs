/*
 * Runs SQL statements through a data context and loads each result into a named table of a
 * DataSet, creating the table on first use. One command is created on the first Select and reused
 * with new text afterwards. Dispose releases that command but leaves the context and the DataSet
 * to their owners.
 */
using System;
using System.Data;
using System.Data.Common;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 通过数据上下文把查询结果读入DataSet
    /// </summary>
    public class SqlSelector : IDisposable
    {
        private readonly DbContext fContext;
        private readonly DataSet fDataSet;
        private DbCommand fCommand;

        public SqlSelector(DbContext context, DataSet dataSet)
        {
            fContext = context;
            fDataSet = dataSet;
        }

        /// <summary>
        /// 数据所在的DataSet
        /// </summary>
        public DataSet DataSet
        {
            get
            {
                return fDataSet;
            }
        }

        /// <summary>
        /// 将sql的结果读入表tableName
        /// </summary>
        public void Select(string tableName, string sql)
        {
            if (fCommand == null)
                fCommand = fContext.CreateCommand(sql);
            else
                fCommand.CommandText = sql;
            // Tables[name] returns null for an unknown name, so the table is added then; a later
            // Select into the same name loads into the existing table.
            DataTable table = fDataSet.Tables[tableName] ?? fDataSet.Tables.Add(tableName);
            using (DbDataReader reader = fCommand.ExecuteReader())
                table.Load(reader);
        }

        public void Dispose()
        {
            if (fCommand != null)
            {
                fCommand.Dispose();
                fCommand = null;
            }
        }
    }
}
