/*
 * Checks the unique-id counter kept in SYS_UNIID. Each name counts up from 1 on its own, and a
 * DbContext given a connection closes it afterwards only when it opened the connection itself.
 */
using System.Data;
using System.Data.SQLite;
using System.IO;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    public class UniIdTests
    {
        private static SQLiteConnection CreateDatabase()
        {
            // A fresh temporary database file on each call; SYS_UNIID.sql is read from the working
            // directory.
            var connection = new SQLiteConnection("Data Source=" + Path.GetTempFileName());
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText("SYS_UNIID.sql");
                command.ExecuteNonQuery();
            }
            // Handed back closed, so the first context in the second test has to open it itself.
            connection.Close();
            return connection;
        }

        [Fact]
        public void EachNameCountsOnItsOwn()
        {
            using (var connection = CreateDatabase())
            using (var context = new DbContext(null, connection))
            {
                Assert.Equal(1, context.GetUniId("ORDERS").Value<int>());
                Assert.Equal(2, context.GetUniId("ORDERS").Value<int>());
                Assert.Equal("1", context.GetUniId("CUSTOMERS"));
                Assert.Equal(3, context.GetUniId("ORDERS").Value<int>());
            }
        }

        [Fact]
        public void ContextClosesOnlyTheConnectionItOpened()
        {
            using (var connection = CreateDatabase())
            {
                using (var context = new DbContext(null, connection))
                    context.GetUniId("A");
                Assert.Equal(ConnectionState.Closed, connection.State);

                connection.Open();
                using (var context = new DbContext(null, connection))
                    context.GetUniId("A");
                Assert.Equal(ConnectionState.Open, connection.State);
                // After two ids for A the stored value reads 2, the last id handed out.
                Assert.Equal(2, DataSetUtil.ExecuteScalar("SELECT UI_VALUE FROM SYS_UNIID", new DbContext(null, connection)).Value<int>());
            }
        }
    }
}
