/*
 * Registers an easy search and a code table defined in code through their attributes, and checks
 * how the plug-in factories and the factory manager find them. Each test first creates a fresh
 * global variable, because the static lookups go through the current one. An easy-search name that
 * only the code-table factory knows is wrapped in a CodeTableEntityEasySearch, which the factory
 * then keeps. The last test clears AbstractGlobalVariable.Current through its non-public setter to
 * show that the lookups then throw. It puts the previous value back in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Decoder;
using VALDETEC.Toolkit.Sys;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// A program's own entity easy search, registered as a code plug-in.
    /// </summary>
    [EntityEasySearch("PlugIn.Color")]
    public sealed class PlugInColorEasySearch : BaseEntityEasySearch
    {
        public override IFieldInfo IdField => null;

        public override IFieldInfo NameField => null;

        public override IFieldInfo PyField => null;

        /// <summary>
        /// Returns the typed value as the only hit, so a search gives back one item equal to its
        /// input.
        /// </summary>
        protected override IList FastSearch(SearchField searchType, string value, int topCount, IEnumerable<RefEventArgs> argsList) => new string[] { value };

        public override object GetValue(object item) => item;

        public override object FindByKey(object key) => key;
    }

    /// <summary>
    /// A program's own code table, registered as a code plug-in: its codes come from the program.
    /// </summary>
    [CodeTable("PlugIn.Sex")]
    public sealed class PlugInSexCodeTable : CodeTable
    {
        /// <summary>
        /// Reads the CodeTableAttribute on the runtime type, so the registered name "PlugIn.Sex" is
        /// what Fill uses as its table name.
        /// </summary>
        public override CodeTableAttribute Attribute => (CodeTableAttribute)System.Attribute.GetCustomAttribute(GetType(), typeof(CodeTableAttribute));

        public override CacheDependencyAttribute DependencyAttribute => AlwaysCacheAttribute.Attribute;

        public override void Fill(SqlSelector selector, bool all)
        {
            // The table is named after the registered name and holds CODE_VALUE and CODE_NAME
            // columns; the wrapping search in the second test reads its codes and names from these
            // two rows.
            DataTable table = selector.DataSet.Tables.Add(Attribute.RegName);
            table.Columns.Add("CODE_VALUE");
            table.Columns.Add("CODE_NAME");
            table.Rows.Add("1", "男");
            table.Rows.Add("2", "女");
        }
    }

    public class PlugInTests
    {
        private static EntityEasySearchPlugInFactory CreateEntityEasySearchFactory()
        {
            // A new global variable on an empty configuration folder, made current before the
            // factory is looked up through the static manager.
            TestGlobalVariable.Create();
            return PlugInFactoryManager.GetFactory<EntityEasySearchPlugInFactory>(EntityEasySearchPlugInFactory.REG_NAME);
        }

        [Fact]
        public void EntityEasySearchFactoryCreatesTheRegisteredCodePlugIn()
        {
            BaseEntityEasySearch search = CreateEntityEasySearchFactory().CreateInstance<BaseEntityEasySearch>("PlugIn.Color");

            Assert.IsType<PlugInColorEasySearch>(search);
            Assert.Equal("PlugIn.Color", search.Attribute.RegName);
        }

        [Fact]
        public void EntityEasySearchFactoryTurnsANameOnlyTheCodeTableFactoryKnowsIntoAKeptCodeTableSearch()
        {
            EntityEasySearchPlugInFactory factory = CreateEntityEasySearchFactory();

            BaseEntityEasySearch search = factory.CreateInstance<BaseEntityEasySearch>("PlugIn.Sex");

            Assert.IsType<CodeTableEntityEasySearch>(search);
            Assert.Equal("PlugIn.Sex", search.Attribute.RegName);
            // FindByKey maps code "2" to the second row's name. FastSearch by the first row's name
            // returns one row, whose value is its code "1".
            Assert.Equal("女", search.FindByKey("2").ToString());
            Assert.Equal("1", search.GetValue(Assert.Single(search.FastSearch("男"))));
            Assert.True(factory.Contains("PlugIn.Sex"));
            // The wrapper is kept: asking again gives back the very same instance.
            Assert.Same(search, factory.CreateInstance<BaseEntityEasySearch>("PlugIn.Sex"));
        }

        [Fact]
        public void EntityEasySearchFactoryRejectsANameNoFactoryKnows()
        {
            EntityEasySearchPlugInFactory factory = CreateEntityEasySearchFactory();

            Assert.Throws<ToolkitException>(() => factory.CreateInstance<BaseEntityEasySearch>("PlugIn.Unknown"));
        }

        [Fact]
        public void EntityEasySearchConverterTurnsARegisteredNameIntoTheSearch()
        {
            TestGlobalVariable.Create();
            EntityEasySearchConverter converter = new EntityEasySearchConverter();

            Assert.True(converter.CanConvertFrom(typeof(string)));
            Assert.IsType<PlugInColorEasySearch>(converter.ConvertFrom("PlugIn.Color"));
            Assert.Throws<NotSupportedException>(() => converter.ConvertFrom("PlugIn.Unknown"));
        }

        [Theory]
        [InlineData("CodeTable", typeof(CodeTablePlugInFactory))]
        [InlineData("EasySearch", typeof(EasySearchPlugInFactory))]
        [InlineData("Search", typeof(SearchPlugInFactory))]
        [InlineData("SqlProvider", typeof(SqlProviderPlugInFactory))]
        [InlineData("DbProvider", typeof(DbProviderPlugInFactory))]
        [InlineData("EntityEasySearch", typeof(EntityEasySearchPlugInFactory))]
        public void ManagerFindsEveryFactoryOfTheLoadedAssembliesByItsName(string name, Type factoryType)
        {
            TestGlobalVariable.Create();

            Assert.IsType(factoryType, PlugInFactoryManager.GetPlugInFactory(name));
        }

        [Fact]
        public void ManagerRejectsUnknownNamesAndLookUpsWithoutAGlobalVariable()
        {
            TestGlobalVariable current = TestGlobalVariable.Create();
            PlugInFactoryManager manager = current.InternalPlugInFactoryManager;

            Assert.Throws<ToolkitException>(() => PlugInFactoryManager.GetPlugInFactory("PlugIn.NoFactory"));
            Assert.Throws<ToolkitException>(() => manager.GetPlugInFactory<PlugInFactory>("PlugIn.NoFactory"));
            Assert.Throws<ToolkitException>(() => manager.GetTypeRegister("PlugIn.NoRegister"));
            // CreateInstance throws ToolkitException for a name the CodeTable factory does not
            // know.
            Assert.Throws<ToolkitException>(() => PlugInFactoryManager.CreateInstance<CodeTable>("CodeTable", "PlugIn.NoCodeTable"));

            // the state of a program that has not created its global variable yet
            MethodInfo setCurrent = typeof(AbstractGlobalVariable).GetProperty("Current").GetSetMethod(true);
            // With Current null, even a known factory name and a registered code table fail with
            // ToolkitException.
            setCurrent.Invoke(null, new object[] { null });
            try
            {
                Assert.Throws<ToolkitException>(() => PlugInFactoryManager.GetPlugInFactory("CodeTable"));
                Assert.Throws<ToolkitException>(() => PlugInFactoryManager.CreateInstance<CodeTable>("CodeTable", "PlugIn.Sex"));
            }
            finally
            {
                // Restores the global variable so the later tests, which run one after another,
                // still find their factories.
                setCurrent.Invoke(null, new object[] { current });
            }
        }
    }
}
