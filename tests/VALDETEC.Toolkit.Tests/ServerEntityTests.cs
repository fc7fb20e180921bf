/*
 * Runs server-side entity checks in a second AppDomain, because the resolver's first
 * initialisation lasts for the whole process. OnServer sends each check into that domain through a
 * serializable ServerCall. The domain is created once, and before the first check runs it creates
 * its database and initialises the resolver on its base directory. The checks pass WCF contracts
 * carrying child changes through serialising and deserialising, save them with EntityHelper, and
 * read the tables back as compact id:field strings.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Tests.Model;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// The server side: EntityTypeResolver.Initialize over the folder of the program's *.EF.dll, and WCF server objects
    /// read back with the child changes a client sent. The resolver keeps its first initialisation for the whole
    /// process, and the client's is taken by EntityTypeResolverTests: these run in a server AppDomain of their own.
    /// </summary>
    public class ServerEntityTests
    {
        private static readonly Lazy<AppDomain> Server = new Lazy<AppDomain>(() =>
        {
            AppDomainSetup current = AppDomain.CurrentDomain.SetupInformation;
            // Same application base and configuration file as the test domain, so the server
            // domain loads the same assemblies and settings.
            AppDomain server = AppDomain.CreateDomain("server", null,
                new AppDomainSetup { ApplicationBase = current.ApplicationBase, ConfigurationFile = current.ConfigurationFile });
            server.DoCallBack(() =>
            {
                EntityDatabase.Create();
                EntityTypeResolver.Initialize(AppDomain.CurrentDomain.BaseDirectory);
            });
            return server;
        });

        /// <summary>
        /// Runs a test on the server; a failure comes back with its text (xunit's exceptions cannot cross domains).
        /// </summary>
        [Serializable]
        private sealed class ServerCall
        {
            public CrossAppDomainDelegate Test;

            public void Run()
            {
                try
                {
                    Test();
                }
                catch (Exception ex)
                {
                    // Wraps the full exception text, stack trace included, in an exception type
                    // the calling domain can load.
                    throw new InvalidOperationException(ex.ToString());
                }
            }
        }

        private static void OnServer(CrossAppDomainDelegate test) => Server.Value.DoCallBack(new ServerCall { Test = test }.Run);

        private static List<T> List<T>(params T[] items) => items.ToList();

        /// <summary>
        /// WcfClientObject's ChildData: the changes of a child table, serialised with the resolver's changed-data types.
        /// </summary>
        private static string ChildData<T>(string tableName, List<T> added, List<T> modified, List<T> deleted)
        {
            var list = new ChildDeltaDataList();
            list.AddChildDeltaData(tableName, new SimpleChangedData<T>(added, modified, deleted));
            // Passed the resolver's changed-data types so the list of SimpleChangedData<T> can be
            // written and read back.
            return WcfUtil.Serialize(list, EntityTypeResolver.AllSimpleChangedDataTypes);
        }

        [Fact]
        public void Initialize_RegistersTheTablesOfTheContextsInTheEfAssemblies() => OnServer(() =>
        {
            // Each table name maps to its context type and its entity type; an unknown name gives
            // null.
            Assert.Equal(Tuple.Create(typeof(TkEntities), typeof(Order)), EntityTypeResolver.GetTypes("SA_ORDER"));
            Assert.Equal(typeof(Model.Dept), EntityTypeResolver.GetTypes("SA_DEPT").Item2);
            Assert.Null(EntityTypeResolver.GetTypes("SA_NONE"));
            Assert.Contains(typeof(SimpleChangedData<OrderLine>), EntityTypeResolver.AllSimpleChangedDataTypes);
        });

        [Fact]
        public void WcfServerObject_SavesTheChildChangesItWasSent() => OnServer(() =>
        {
            // SYS_UNIID stands at 6 for SA_ORDER_LINE, so the one added line is expected to get Id
            // 7.
            EntityDatabase.Create("INSERT INTO SA_ORDER (Id, Name, Amount) VALUES (1, 'a', 10)",
                "INSERT INTO SA_ORDER_LINE VALUES (5, 1, 'old'), (6, 1, 'gone')", "INSERT INTO SYS_UNIID VALUES ('SA_ORDER_LINE', 6)");
            var sent = new Order { Id = 1, Name = "a", Amount = 20 };
            sent.ChildData = ChildData("SA_ORDER_LINE", List(new OrderLine { OrderId = 1, Name = "new" }),
                List(new OrderLine { Id = 5, OrderId = 1, Name = "renamed" }), List(new OrderLine { Id = 6, OrderId = 1 }));

            // The server receives the order after serialising and deserialising it; the child
            // changes travel inside its ChildData string.
            Order received = WcfUtil.Deserialize<Order>(WcfUtil.Serialize(sent));
            EntityHelper.Save<TkEntities, Order>(new SimpleChangedData<Order>(null, List(received), null));

            Assert.Equal(20, EntityHelper.FetchData<TkEntities, Order>(null, null, 0, 0).Single().Amount);
            Assert.Equal("5:1:renamed,7:1:new", string.Join(",", EntityHelper.FetchData<TkEntities, OrderLine>(null, null, 0, 0)
                .OrderBy(line => line.Id).Select(line => line.Id + ":" + line.OrderId + ":" + line.Name)));

            // a reference that a contract sets replaces the registered one
            var line = new OrderLine();
            var reference = new EntityReference<Order>();
            line.AddEntityReference<Order>("Order_Lines", "Order");
            // InitializeReference replaces the reference that AddEntityReference registered with
            // the one given here.
            line.InitializeReference("Order_Lines", reference);
            Assert.Same(reference, line.GetReference<Order>("Order_Lines"));
        });

        [Fact]
        public void ServerEntityObject_SavesTheChildChangesItWasSent() => OnServer(() =>
        {
            EntityDatabase.Create("INSERT INTO SA_DEPT VALUES ('d1', 'root', '000', 1, '0')");
            string contract = WcfUtil.Serialize(new Model.Dept { Id = "d1", Name = "root", Layer = "000", IsLeaf = 1, ParentId = "0" });
            // what a client's child views (WPF, not on Mono) put into ChildData when it serialises
            string childData = ChildData("SA_DEPT", List(new Model.Dept { Name = "child", ParentId = "d1" }), List<Model.Dept>(), List<Model.Dept>());
            // Puts the escaped child changes between the ChildData tags of the serialised
            // department, keeping the tags and any namespace prefix, so the server reads them as a
            // client would have sent them.
            contract = Regex.Replace(contract, "(<(\\w+:)?ChildData[^>]*>).*?(</(\\w+:)?ChildData>)",
                match => match.Groups[1].Value + SecurityElement.Escape(childData) + match.Groups[3].Value);

            Model.Dept received = WcfUtil.Deserialize<Model.Dept>(contract);
            EntityHelper.Save<TkEntities, Model.Dept>(new SimpleChangedData<Model.Dept>(null, List(received), null));

            // With no SYS_UNIID row the child gets id 1. Its layer is the parent's 000 plus 000,
            // it is a leaf, and d1 stops being one. Ordinal order puts "1" before "d1".
            Assert.Equal("1:child:000000:1,d1:root:000:0", string.Join(",", EntityHelper.FetchData<TkEntities, Model.Dept>(null, null, 0, 0)
                .OrderBy(dept => dept.Id, StringComparer.Ordinal).Select(dept => dept.Id + ":" + dept.Name + ":" + dept.Layer + ":" + dept.IsLeaf)));
        });

        /// <summary>
        /// A program's department tree read and saved straight through the context of SA_DEPT.
        /// </summary>
        private sealed class DeptDirectTree : DirectEntityTree<Model.Dept, string>
        {
            /// <summary>
            /// Rows whose ParentId is "0" are the roots of the tree.
            /// </summary>
            public override string RootParentId => "0";
        }

        [Fact]
        public void DirectEntityTree_ReadsAndSavesThroughTheContextOfItsTable() => OnServer(() =>
        {
            // The roots are d1, which has child d2, and d3. SYS_UNIID at 10 makes the next id 11.
            EntityDatabase.Create("INSERT INTO SA_DEPT VALUES ('d1', 'root', '000', 0, '0'), ('d2', 'child', '000000', 1, 'd1'), ('d3', 'other', '001', 1, '0')",
                "INSERT INTO SYS_UNIID VALUES ('SA_DEPT', 10)");
            var tree = new DeptDirectTree();
            ITreeView view = tree;
            // Reads RootNodes afresh at each call instead of holding one node across the edits.
            ITreeNode Root(string name) => tree.RootNodes.Cast<ITreeNode>().Single(node => node.Name == name);
            BaseObjectView<Model.Dept> Editing() => (BaseObjectView<Model.Dept>)view.CurrentView;
            Assert.Equal("child", Root("root").Children.Cast<ITreeNode>().Single().Name);

            view.AddChild(Root("other"));
            Editing()["Name"] = "new";
            view.Save();
            view.Modify(Root("other"));
            Editing()["Name"] = "renamed";
            view.Save();
            // Deleting root also removes its child d2, as the rows read back show.
            view.Delete(Root("root"), true);

            // the new row's layer: the first under its parent
            Assert.Equal("11:new:001000:1:d3,d3:renamed:001:0:0", string.Join(",", EntityHelper.FetchData<TkEntities, Model.Dept>(null, null, 0, 0)
                .OrderBy(dept => dept.Id, StringComparer.Ordinal).Select(dept => dept.Id + ":" + dept.Name + ":" + dept.Layer + ":" + dept.IsLeaf + ":" + dept.ParentId)));
        });
    }
}
