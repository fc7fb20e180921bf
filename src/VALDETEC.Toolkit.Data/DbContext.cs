/*
 * Wraps a DbConnection the caller owns and opens it lazily when the first command is created;
 * Dispose closes it only if this context was the one that opened it. GetUniId keeps named counters
 * in table SYS_UNIID, incrementing or creating a row and reading the new value inside one
 * transaction. EmptyContext has no connection, so any command request on it fails the not-null
 * assertion.
 */
using System;
using System.Data;
using System.Data.Common;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 工具包的ADO.NET数据上下文
    /// </summary>
    public class DbContext : IDisposable
    {
        private static readonly DbContext fEmptyContext = new DbContext(null, null);

        private readonly DbConnection fConnection;
        /// <summary>
        /// Set only when CreateCommand opened the connection; a connection handed over already open
        /// is left open by Dispose.
        /// </summary>
        private bool fOpened;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="config">上下文的配置</param>
        /// <param name="connection">数据库连接，上下文不会释放它</param>
        public DbContext(DbContextConfig config, DbConnection connection)
        {
            Config = config;
            fConnection = connection;
        }

        /// <summary>
        /// 没有数据库连接的上下文
        /// </summary>
        public static DbContext EmptyContext
        {
            get
            {
                return fEmptyContext;
            }
        }

        /// <summary>
        /// 上下文的配置
        /// </summary>
        public DbContextConfig Config { get; private set; }

        /// <summary>
        /// 在连接上创建命令，需要时打开连接
        /// </summary>
        internal DbCommand CreateCommand(string sql)
        {
            TkDebug.AssertNotNull(fConnection, "数据上下文没有数据库连接", this);
            // Only a Closed connection is opened; any other state is passed through as it is.
            if (fConnection.State == ConnectionState.Closed)
            {
                fConnection.Open();
                fOpened = true;
            }
            DbCommand command = fConnection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            // The @ prefix matches the @name placeholders in the counter statements below.
            parameter.ParameterName = "@" + name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        private int Execute(DbTransaction transaction, string sql, string name)
        {
            using (DbCommand command = CreateCommand(sql))
            {
                command.Transaction = transaction;
                AddParameter(command, "name", name);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 取得计数器的下一个值（表SYS_UNIID）
        /// </summary>
        public string GetUniId(string name)
        {
            TkDebug.AssertArgumentNullOrEmpty(name, "name", this);
            // This throwaway command is created only for its side effect: it opens the connection,
            // which BeginTransaction needs.
            using (CreateCommand(string.Empty))
            using (DbTransaction transaction = fConnection.BeginTransaction())
            {
                // Zero rows updated means the counter does not exist yet, so it is inserted with
                // value 1; the first call for a name returns 1, the next one 2.
                if (Execute(transaction, "UPDATE SYS_UNIID SET UI_VALUE = UI_VALUE + 1 WHERE UI_NAME = @name", name) == 0)
                    Execute(transaction, "INSERT INTO SYS_UNIID (UI_NAME, UI_VALUE) VALUES (@name, 1)", name);
                object value;
                using (DbCommand command = CreateCommand("SELECT UI_VALUE FROM SYS_UNIID WHERE UI_NAME = @name"))
                {
                    command.Transaction = transaction;
                    AddParameter(command, "name", name);
                    value = command.ExecuteScalar();
                }
                // Commit comes after the read, so the value returned is the one this transaction
                // wrote.
                transaction.Commit();
                return value.Value();
            }
        }

        /// <summary>
        /// 关闭由上下文打开的连接
        /// </summary>
        public void Dispose()
        {
            if (fOpened)
            {
                fConnection.Close();
                fOpened = false;
            }
        }
    }
}
