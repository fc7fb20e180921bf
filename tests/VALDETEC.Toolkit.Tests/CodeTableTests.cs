using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Decoder;
using VALDETEC.Toolkit.Stubs;
using VALDETEC.Toolkit.Sys;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    public class CodeTableTests
    {
        /// <summary>
        /// Registers T5_DbArea over T5_AREA with code, name and active fields, the filter AR_LEVEL
        /// &lt; 3, ordering by AR_SORT and the extra field AR_LEVEL.
        /// </summary>
        private const string DB_CODE_TABLE_XML = "<CodeTable version=\"3.0\">"
            + "<DbCodeTable RegName=\"T5_DbArea\" TableName=\"T5_AREA\" CodeField=\"AR_CODE\" NameField=\"AR_NAME\""
            + " ActiveField=\"AR_ACTIVE\" FilterSql=\"AR_LEVEL &lt; 3\" OrderBy=\"AR_SORT\"><Field FieldName=\"AR_LEVEL\"/></DbCodeTable>"
            + "</CodeTable>";

        private const string AREA_SQL = "CREATE TABLE T5_AREA (AR_CODE TEXT, AR_NAME TEXT, AR_ACTIVE INTEGER, AR_LEVEL INTEGER, AR_SORT INTEGER);"
            + "INSERT INTO T5_AREA VALUES ('110000', '北京市', 1, 1, 3);"
            + "INSERT INTO T5_AREA VALUES ('120000', '天津市', 0, 1, 2);"
            + "INSERT INTO T5_AREA VALUES ('110100', '北京市辖区', 1, 2, 1);"
            + "INSERT INTO T5_AREA VALUES ('110101', '东城区', 1, 3, 0);";

        /// <summary>
        /// Trace: the filter drops 110101 (level 3), and AR_SORT orders the rest 110100 (1), 120000
        /// (2), 110000 (3); without all, inactive 120000 is also left out.
        /// </summary>
        [Theory]
        [InlineData(false, "110100 北京市辖区 2|110000 北京市 1")]
        [InlineData(true, "110100 北京市辖区 2|120000 天津市 1|110000 北京市 1")]
        public void DbCodeTableFillsFilteredOrderedActiveRowsWithOtherFields(bool all, string expected)
        {
            TestGlobalVariable.Create("CodeTable/area.xml", DB_CODE_TABLE_XML);
            CodeTable codeTable = PlugInFactoryManager.CreateInstance<CodeTable>("CodeTable", "T5_DbArea");
            DataSet dataSet = new DataSet();
            // An in-memory SQLite database lives only while this connection is open, so the table
            // is created and filled inside this block.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=:memory:"))
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(AREA_SQL, connection))
                    command.ExecuteNonQuery();
                using (DbContext context = new DbContext(null, connection))
                using (SqlSelector selector = new SqlSelector(context, dataSet))
                    codeTable.Fill(selector, all);
            }

            DataTable table = dataSet.Tables["T5_DbArea"];
            // The code and name columns are expected as CODE_VALUE and CODE_NAME, followed by the
            // extra field.
            Assert.Equal("CODE_VALUE CODE_NAME AR_LEVEL", string.Join(" ", table.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
            Assert.Equal(expected, string.Join("|", table.Rows.Cast<DataRow>().Select(row => string.Join(" ", row.ItemArray))));
        }

        [Fact]
        public void DbCodeTableCannotFillThroughTheEmptyContext()
        {
            TestGlobalVariable.Create("CodeTable/area.xml", DB_CODE_TABLE_XML);
            CodeTable codeTable = PlugInFactoryManager.CreateInstance<CodeTable>("CodeTable", "T5_DbArea");

            // Filling through DbContext.EmptyContext is expected to throw ToolkitException rather
            // than return an empty table.
            using (SqlSelector selector = new SqlSelector(DbContext.EmptyContext, new DataSet()))
                Assert.Throws<ToolkitException>(() => codeTable.Fill(selector, false));
        }

        /// <summary>
        /// Starts the stand-in code-table server on a free loopback port over a data folder holding the table AREA,
        /// and creates the global variable whose CodeTable configuration names regName as AREA on that server.
        /// </summary>
        private static CodeTableServer StartServer(string regName, string remoteName, bool isZiped)
        {
            // A unique folder per call keeps parallel or repeated runs from sharing CSV files.
            string dataFolder = Path.Combine(Path.GetTempPath(), "tk-codetable-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            File.WriteAllText(Path.Combine(dataFolder, "AREA.csv"), "CODE_VALUE,CODE_NAME\n110000,北京市\n120000,天津市\n130000,河北省\n");
            // Binding port 0 lets the system pick a free loopback port, which is then released for
            // HttpListener to take.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // HttpListener prefixes must end with a slash; the server answers the last URL segment
            // as the table name.
            string prefix = "http://127.0.0.1:" + port + "/codetable/";
            // IsZiped is written from bool.ToString, so the attribute reads True or False.
            TestGlobalVariable.Create("CodeTable/http.xml", "<CodeTable version=\"3.0H\"><HttpCodeTable RegName=\"" + regName
                + "\" BaseHost=\"" + prefix + "\" RemoteName=\"" + remoteName + "\" IsZiped=\"" + isZiped + "\"/></CodeTable>");
            return new CodeTableServer(prefix, dataFolder);
        }

        /// <summary>
        /// Each registration is read once with IsZiped False and once True; the stub server gzips
        /// only when the request's Accept-Encoding names gzip.
        /// </summary>
        [Theory]
        [InlineData("T5_HttpArea", false)]
        [InlineData("T5_HttpAreaZiped", true)]
        public void CodeTableEasySearchFindsRowsOfTheHttpCodeTable(string regName, bool isZiped)
        {
            using (StartServer(regName, "AREA", isZiped))
            {
                CodeTableEntityEasySearch search = new CodeTableEntityEasySearch(regName);

                // Only 110000 has a code starting with 11, so only 北京市 is expected.
                Assert.Equal(new[] { "北京市" }, search.FastSearch("11").Cast<object>().Select(row => row.ToString()));
                // Two names contain 北: 北京市 and 河北省, in file order.
                Assert.Equal(new[] { "北京市", "河北省" }, search.FastSearch("北").Cast<object>().Select(row => row.ToString()));
                // Lower-case hb is expected to find 河北省, although neither its code nor its name
                // contains hb.
                Assert.Equal(new[] { "河北省" }, search.FastSearch("hb").Cast<object>().Select(row => row.ToString()));
                // A found row's ToString gives its name, and GetValue gives back its code.
                object found = search.FindByKey("120000");
                Assert.Equal("天津市", found.ToString());
                Assert.Equal("120000", search.GetValue(found));
            }
        }

        [Fact]
        public void CodeTableEasySearchFailsOnATableTheServerDoesNotHave()
        {
            // RemoteName MISSING has no MISSING.csv, so the stub server answers 404.
            using (StartServer("T5_HttpMissing", "MISSING", false))
            {
                // The constructor itself is expected to throw, carrying the 404 response.
                WebException error = Assert.Throws<WebException>(() => new CodeTableEntityEasySearch("T5_HttpMissing"));

                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
            }
        }
    }
}
