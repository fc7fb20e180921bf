/*
 * Writes configuration files into a fresh global variable's folder and checks the easy searches
 * and code tables that the plug-in factories build from them. Each file's version attribute picks
 * the reader: 3.0 for database entries, 3.0H for HTTP entries, or a version that a program
 * registers through an attribute. A file with an unknown version is skipped. Create goes through
 * the static PlugInFactoryManager, so it reads whichever global variable the test created last.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Decoder;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Xml;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// A program's own search method, registered in the "Search" factory.
    /// </summary>
    [Search("PlugIn.Like")]
    public sealed class PlugInLikeSearch : ILinqSearch
    {
    }

    /// <summary>
    /// A program's own code-table file version, registered through CodeTableXmlTypeRegister.
    /// </summary>
    [CodeTableXml("PlugIn.9")]
    public sealed class PlugInCodeTableV9Xml : ToolkitConfigXml
    {
        /// <summary>
        /// Reads every DbCodeTable child element into a CodeTableV3ConfigItem of its own.
        /// </summary>
        [ObjectXmlElement(LocalName = "DbCodeTable", ObjectType = typeof(CodeTableV3ConfigItem), IsMultiple = true)]
        public List<CodeTableV3ConfigItem> Tables { get; set; }
    }

    public class XmlConfigTests
    {
        private sealed class StrictSwitcher : XmlVersionSwitcher
        {
            public StrictSwitcher()
                : base(false)
            {
                // A file with no version attribute is read as 3.0, the only version added. Built
                // with false, this switcher throws on version 2.0 instead of skipping it.
                DefaultVersion = "3.0";
                Add("3.0", typeof(EasySearchV3Xml));
            }
        }

        private static T Create<T>(string factoryName, string regName) where T : class
        {
            return PlugInFactoryManager.CreateInstance<T>(factoryName, regName);
        }

        [Fact]
        public void EasySearchFileOfVersion3GivesConfiguredDbEasySearches()
        {
            TestGlobalVariable.Create("EasySearch/db.xml", @"<EasySearches version='3.0'>
  <EasySearch RegName='PlugIn.Dept' Author='tk' TableName='DEPT' CodeField='DEPT_ID' NameField='DEPT_NAME' PYField='DEPT_PY'
      InfoField='DEPT_INFO' ActiveField='ACTIVE' OrderBy='DEPT_ID' FilterSql='LEVEL = 1' OutputFields='DEPT_ID,DEPT_NAME' TopCount='5' UseCache='true'>
    <Field FieldName='DEPT_TEL'/><Field FieldName='DEPT_ADDR'/>
  </EasySearch>
  <CodeTableEasySearch RegName='PlugIn.Nation' TableName='CD_NATION' FilterSql='CODE_VALUE &lt; 10'/>
</EasySearches>");

            // Each attribute of the EasySearch element lands on the matching property, PYField
            // included, and its Field children become OtherFields in order.
            DbEasySearch search = Create<DbEasySearch>("EasySearch", "PlugIn.Dept");
            Assert.Equal("XmlDbEasySearch", search.GetType().Name);
            Assert.Equal(new[] { "DEPT", "DEPT_ID", "DEPT_NAME", "DEPT_PY", "DEPT_INFO", "ACTIVE", "DEPT_ID", "LEVEL = 1", "DEPT_ID,DEPT_NAME" },
                new[] { search.TableName, search.CodeField, search.NameField, search.PYField, search.InfoField, search.ActiveField, search.OrderBy, search.FilterSql, search.OutputFields });
            Assert.Equal(new[] { "DEPT_TEL", "DEPT_ADDR" }, search.OtherFields.Select(field => field.FieldName));
            Assert.Equal(5, search.TopCount);
            Assert.Equal("PlugIn.Dept", search.Attribute.RegName);
            Assert.Equal("tk", search.Attribute.Author);
            // UseCache='true' makes the dependency AlwaysCacheAttribute, and having no Search
            // attribute leaves Search null.
            Assert.True(search.Attribute.UseCache);
            Assert.Same(AlwaysCacheAttribute.Attribute, search.DependencyAttribute);
            Assert.Null(search.Search);
            // The factory keeps the search it built, so the same name gives the same instance
            // again.
            Assert.Same(search, Create<DbEasySearch>("EasySearch", "PlugIn.Dept"));

            DbEasySearch codeSearch = Create<DbEasySearch>("EasySearch", "PlugIn.Nation");
            Assert.Equal("XmlDbCodeTableEasySearch", codeSearch.GetType().Name);
            // A CodeTableEasySearch names only its table and filter. The code and name fields
            // default to CODE_VALUE and CODE_NAME, the escaped &lt; comes out as <, and with no
            // UseCache the dependency is NoCacheAttribute.
            Assert.Equal(new[] { "CD_NATION", "CODE_VALUE", "CODE_NAME", "CODE_VALUE < 10" },
                new[] { codeSearch.TableName, codeSearch.CodeField, codeSearch.NameField, codeSearch.FilterSql });
            Assert.Equal(EasySearch.DefaultTopCount, codeSearch.TopCount);
            Assert.Equal("PlugIn.Nation", codeSearch.Attribute.RegName);
            Assert.Same(NoCacheAttribute.Attribute, codeSearch.DependencyAttribute);
        }

        [Fact]
        public void EasySearchFileOfVersion3HGivesAConfiguredHttpEasySearch()
        {
            TestGlobalVariable.Create("EasySearch/http.xml", @"<EasySearches version='3.0H'>
  <HttpEasySearch RegName='PlugIn.Area' BaseHost='http://127.0.0.1:8080/code/' ActiveField='ACTIVE' OutputFields='CODE_NAME' IsZiped='true' Search='PlugIn.Like'/>
  <HttpEasySearch RegName='PlugIn.City' RemoteName='CD_CITY'/>
</EasySearches>");

            HttpEasySearch search = Create<HttpEasySearch>("EasySearch", "PlugIn.Area");
            Assert.Equal("XmlHttpEasySearch", search.GetType().Name);
            // RemoteName falls back to the registered name when the element gives none;
            // PlugIn.City shows an explicit RemoteName being kept.
            Assert.Equal(new[] { "PlugIn.Area", "http://127.0.0.1:8080/code/", "ACTIVE", "CODE_NAME" },
                new[] { search.RemoteName, search.BaseHost, search.ActiveField, search.OutputFields });
            Assert.True(search.IsZiped);
            // The Search attribute is resolved through the Search factory to the PlugInLikeSearch
            // type registered above.
            Assert.IsType<PlugInLikeSearch>(search.LinqSearch);
            Assert.Equal("PlugIn.Area", search.Attribute.RegName);
            // This HTTP search is always cached, even though its element sets no UseCache.
            Assert.Same(AlwaysCacheAttribute.Attribute, search.DependencyAttribute);
            Assert.Equal("CD_CITY", Create<HttpEasySearch>("EasySearch", "PlugIn.City").RemoteName);
        }

        [Fact]
        public void EasySearchFileOfAnUnknownVersionIsSkipped()
        {
            // Both files sit in the same EasySearch folder; the 2.0 file is passed over while the
            // 3.0 file beside it still registers.
            TestGlobalVariable.Create("EasySearch/old.xml", "<EasySearches version='2.0'><EasySearch RegName='PlugIn.Old' TableName='OLD'/></EasySearches>",
                "EasySearch/new.xml", "<EasySearches version='3.0'><EasySearch RegName='PlugIn.New' TableName='NEW'/></EasySearches>");
            PlugInFactory factory = PlugInFactoryManager.GetPlugInFactory("EasySearch");

            Assert.False(factory.Contains("PlugIn.Old"));
            Assert.True(factory.Contains("PlugIn.New"));
        }

        [Fact]
        public void VersionSwitcherReadsTheDefaultVersionAndWhenMadeStrictRejectsAnUnknownOne()
        {
            StrictSwitcher switcher = new StrictSwitcher();

            Assert.IsType<EasySearchV3Xml>(switcher.ReadXml(XElement.Parse("<EasySearches/>"), "new.xml"));
            Assert.Throws<ToolkitException>(() => switcher.ReadXml(XElement.Parse("<EasySearches version='2.0'/>"), "old.xml"));
        }

        [Fact]
        public void SearchPlugInIsReachedFromTheSearchAttributeOfAnEasySearch()
        {
            TestGlobalVariable.Create("EasySearch/db.xml", @"<EasySearches version='3.0'>
  <EasySearch RegName='PlugIn.Staff' TableName='STAFF' Search='PlugIn.Like'/>
  <CodeTableEasySearch RegName='PlugIn.Title' TableName='CD_TITLE' Search='PlugIn.Like'/>
</EasySearches>");

            // Both the database easy search and the code-table easy search resolve their Search
            // attribute to the plug-in.
            Assert.IsType<PlugInLikeSearch>(Create<DbEasySearch>("EasySearch", "PlugIn.Staff").Search);
            Assert.IsType<PlugInLikeSearch>(Create<DbEasySearch>("EasySearch", "PlugIn.Title").Search);
        }

        [Fact]
        public void CodeTableFilesGiveDbAndHttpCodeTables()
        {
            // One folder may mix versions: the 3.0 file yields database code tables and the 3.0H
            // file yields HTTP ones.
            TestGlobalVariable.Create("CodeTable/db.xml", @"<CodeTables version='3.0'>
  <DbCodeTable RegName='PlugIn.Post' TableName='CD_POST' CodeField='POST_ID' NameField='POST_NAME' ActiveField='ACTIVE' FilterSql='POST_ID &gt; 0' OrderBy='POST_NAME' UseCache='true'>
    <Field FieldName='POST_LEVEL'/>
  </DbCodeTable>
</CodeTables>", "CodeTable/http.xml", @"<CodeTables version='3.0H'>
  <HttpCodeTable RegName='PlugIn.Degree' BaseHost='http://127.0.0.1:8080/code/' IsZiped='true'/>
</CodeTables>");

            DbCodeTable table = Create<DbCodeTable>("CodeTable", "PlugIn.Post");
            Assert.Equal("XmlDbCodeTable", table.GetType().Name);
            // The escaped &gt; in FilterSql comes out as >.
            Assert.Equal(new[] { "CD_POST", "POST_ID", "POST_NAME", "ACTIVE", "POST_ID > 0", "POST_NAME" },
                new[] { table.TableName, table.CodeField, table.NameField, table.ActiveField, table.FilterSql, table.OrderBy });
            Assert.Equal("PlugIn.Post", table.Attribute.RegName);
            Assert.True(table.Attribute.UseCache);
            Assert.Same(AlwaysCacheAttribute.Attribute, table.DependencyAttribute);

            HttpCodeTable httpTable = Create<HttpCodeTable>("CodeTable", "PlugIn.Degree");
            Assert.Equal("XmlHttpCodeTable", httpTable.GetType().Name);
            // As with HTTP easy searches, RemoteName defaults to the registered name.
            Assert.Equal(new[] { "http://127.0.0.1:8080/code/", "PlugIn.Degree" }, new[] { httpTable.BaseHost, httpTable.RemoteName });
            Assert.True(httpTable.IsZiped);
            Assert.Equal("PlugIn.Degree", httpTable.Attribute.RegName);
        }

        [Fact]
        public void CodeTableFileOfAVersionRegisteredByTheProgramIsRead()
        {
            // PlugIn.9 is known only through the CodeTableXml attribute on PlugInCodeTableV9Xml,
            // whose reader turns the file into a database code table.
            TestGlobalVariable.Create("CodeTable/custom.xml",
                "<CodeTables version='PlugIn.9'><DbCodeTable RegName='PlugIn.Rank' TableName='CD_RANK' CodeField='ID' NameField='NAME'/></CodeTables>");

            Assert.Equal("CD_RANK", Create<DbCodeTable>("CodeTable", "PlugIn.Rank").TableName);
        }
    }
}
