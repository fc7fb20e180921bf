/*
 * Creates a fresh database for each entity test. A new temporary folder becomes the DataDirectory
 * that the connection string resolves into, and the global variable is reset. The model's tables
 * and the SYS_UNIID script run before any inserts the caller passes. Because every call picks a
 * new folder, tests never see each other's rows.
 */
using System;
using System.IO;
using System.Linq;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Right;
using VALDETEC.Toolkit.Tests.Model;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// A new SQLite file behind the TkEntities connection string, with the model's tables and SYS_UNIID,
    /// and a new global variable whose user is "7".
    /// </summary>
    internal static class EntityDatabase
    {
        /// <summary>
        /// CreateDate and UpdateDate default to an old date, so rows inserted without them read as
        /// older than any save made during a test.
        /// </summary>
        private static readonly string[] Tables =
        {
            "CREATE TABLE SA_ORDER (Id int PRIMARY KEY, Name nvarchar, Amount int NOT NULL, CreateId nvarchar, CreateDate datetime DEFAULT '2000-01-01', UpdateId nvarchar, UpdateDate datetime DEFAULT '2000-01-01')",
            "CREATE TABLE SA_ORDER_LINE (Id int PRIMARY KEY, OrderId int NOT NULL, Name nvarchar)",
            "CREATE TABLE SA_DEPT (Id nvarchar PRIMARY KEY, Name nvarchar, Layer nvarchar, IsLeaf smallint NOT NULL, ParentId nvarchar)",
            "CREATE TABLE SA_CODE (Id nvarchar PRIMARY KEY, Name nvarchar, Py nvarchar)",
            File.ReadAllText("SYS_UNIID.sql")
        };

        public static void Create(params string[] inserts)
        {
            string folder = Path.Combine(Path.GetTempPath(), "tk-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
            TestGlobalVariable.Create().UserInfo = new UserInfo { UserId = "7" };
            using (var context = new TkEntities())
            using (DbContext db = context.CreateDbContext())
                foreach (string sql in Tables.Concat(inserts))
                    DataSetUtil.ExecuteScalar(sql, db);
        }
    }
}
