/*
 * Covers condition building, paging and counting with EntityHelper, and saving added, modified and
 * deleted rows with ids taken from SYS_UNIID and record info from the current user. It also covers
 * layers for new tree rows, master and detail saved together, the paged EntityVirtualList, the
 * changed events of view list creators, and easy search over codes. Each test starts with
 * EntityDatabase.Create, so rows and id counters are set per test. OrderList, OrderIndexSql and
 * ReloadingView let the virtual list run with a collection view that only reloads on Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Decoder;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Tests.Model;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// The Entity Framework jobs on a SQLite file (stubs/SqliteEntity), through the program's TkEntities.
    /// </summary>
    public class EntityJobTests
    {
        private static readonly SortDescriptionCollection ByAmountDesc = new SortDescriptionCollection { new SortDescription("Amount", ListSortDirection.Descending) };

        /// <summary>
        /// Reads one order by key with no sort and no paging (0, 0). Single fails if the id is
        /// missing.
        /// </summary>
        private static Order Fetch(int id) =>
            EntityHelper.FetchData<TkEntities, Order>(EntityParamBuilder.CreateEqualSql("Id", XmlDataType.Int, id), null, 0, 0).Single();

        /// <summary>
        /// Shorthand for the List&lt;T&gt; arguments of SimpleChangedData.
        /// </summary>
        private static List<T> List<T>(params T[] items) => items.ToList();

        [Fact]
        public void Queries_FilterWithAndOrConditions_SortAndPage()
        {
            EntityDatabase.Create("INSERT INTO SA_ORDER (Id, Name, Amount) VALUES (1, 'alpha', 10), (2, 'beta', 20), (3, 'alder', 30), (4, 'gamma', 40), (5, 'delta', 50)");
            // (Amount between 10 and 40 AND Name starts with "al") OR Name = "delta". Ids 1 and 3
            // match the first part and 5 matches the second, so three rows. The equality uses its
            // own parameter name, Name2.
            IParamBuilder builder = EntityParamBuilder.CreateParamBuilderWithOr(
                EntityParamBuilder.CreateParamBuilder(EntityParamBuilder.CreateBetweenSql("Amount", XmlDataType.Int, 10, 40),
                    EntityParamBuilder.CreateStartsWithSql("Name", XmlDataType.String, "al")),
                EntityParamBuilder.CreateEqualSql("Name", XmlDataType.String, "Name2", "delta"));

            // A page of 2 by amount descending gives 5 (amount 50) and 3 (amount 30). Page 1 of
            // size 2 holds the third match, 1. count is the total, 3, not the page size.
            Order[] first = EntityHelper.FetchFirstPage<TkEntities, Order>(builder, ByAmountDesc, 2, out int count);
            Order[] second = EntityHelper.FetchData<TkEntities, Order>(builder, ByAmountDesc, 1, 2);

            Assert.Equal(3, count);
            Assert.Equal(new[] { 5, 3 }, first.Select(order => order.Id));
            Assert.Equal(new[] { 1 }, second.Select(order => order.Id));
            Assert.Equal(5, EntityHelper.Count<TkEntities, Order>());
            Assert.Equal(3, EntityHelper.Count<TkEntities, Order>(builder));
            // a condition joined from blank parts reads every row
            IParamBuilder blank = EntityParamBuilder.CreateParamBuilder(EntityParamBuilder.Empty, EntityParamBuilder.Empty);
            Assert.Equal(new[] { 5, 4 }, EntityHelper.FetchFirstPage<TkEntities, Order>(blank, ByAmountDesc, 2, out count).Select(order => order.Id));
            Assert.Equal(5, count);
            // without a sort the key, descending
            Assert.Equal(new[] { 5, 4, 3, 2, 1 }, EntityHelper.FetchData<TkEntities, Order>(null, null, 0, 0).Select(order => order.Id));
        }

        [Fact]
        public void SavingAList_InsertsWithNewIdsAndRecordInfo_UpdatesAndDeletes()
        {
            // SYS_UNIID holds 10 for SA_ORDER, so the two added orders get 11 and 12.
            EntityDatabase.Create("INSERT INTO SA_ORDER (Id, Name, Amount, CreateId) VALUES (1, 'a', 10, 'x'), (2, 'b', 20, 'x')",
                "INSERT INTO SYS_UNIID VALUES ('SA_ORDER', 10)");
            Order modified = Fetch(1);
            modified.Name = "a2";
            DateTime before = DateTime.Now.AddSeconds(-1);

            EntityHelper.Save<TkEntities, Order>(new SimpleChangedData<Order>(List(new Order { Name = "c" }, new Order { Name = "d" }), List(modified), List(Fetch(2))));

            Assert.Equal("1:a2,11:c,12:d", string.Join(",", EntityHelper.FetchData<TkEntities, Order>(null, null, 0, 0)
                .OrderBy(order => order.Id).Select(order => order.Id + ":" + order.Name)));
            Order added = Fetch(11), updated = Fetch(1);
            // Added rows get user 7, set by EntityDatabase, as both creator and updater, and
            // current times for both dates.
            Assert.Equal(new[] { "7", "7" }, new[] { added.CreateId, added.UpdateId });
            Assert.True(added.CreateDate >= before && added.UpdateDate >= before);
            // The updated row keeps its creator x and its old default CreateDate. Only the update
            // info changes.
            Assert.Equal(new[] { "x", "7" }, new[] { updated.CreateId, updated.UpdateId });
            Assert.True(updated.CreateDate < before && updated.UpdateDate >= before);

            // no signed-in user: the record info falls back to "1"
            AbstractGlobalVariable.Current.UserInfo = null;
            // Saved through the context directly. SYS_UNIID's counter is now at 12, so the row
            // gets 13.
            using (var context = new TkEntities())
                context.SaveData(List(new Order { Name = "e" }), null, null);
            Assert.Equal("1", Fetch(13).CreateId);
        }

        [Fact]
        public void TreeLayers_NewRowsGetTheNextLayer_AndTheirParentIsNoLongerALeaf()
        {
            EntityDatabase.Create("INSERT INTO SA_DEPT VALUES ('d1', 'root 1', '000', 1, '0'), ('d2', 'root 2', '001', 0, '0'), ('d3', 'child of 2', '001000', 1, 'd2')");

            // root 3 gets 002, after 000 and 001 under parent 0. child of 1 gets 000000 because d1
            // had no children, and d1's IsLeaf drops from 1 to 0.
            EntityHelper.Save<TkEntities, Model.Dept>(new SimpleChangedData<Model.Dept>(List(new Model.Dept { Name = "root 3", ParentId = "0" }, new Model.Dept { Name = "child of 1", ParentId = "d1" }), null, null));

            Model.Dept[] depts = EntityHelper.FetchData<TkEntities, Model.Dept>(null, null, 0, 0);
            // the next layer after the greatest one under the same parent
            Assert.Equal("1:002:1,2:000000:1,d1:000:0,d2:001:0,d3:001000:1",
                string.Join(",", depts.OrderBy(dept => dept.Id, StringComparer.Ordinal).Select(dept => dept.Id + ":" + dept.Layer + ":" + dept.IsLeaf)));
        }

        [Fact]
        public void MasterDetail_TheMasterAndItsLinesAreSavedTogether()
        {
            // SYS_UNIID holds 5 for SA_ORDER_LINE, so the new line gets 6.
            EntityDatabase.Create("INSERT INTO SA_ORDER (Id, Name, Amount) VALUES (1, 'a', 10)", "INSERT INTO SA_ORDER_LINE VALUES (5, 1, 'old')",
                "INSERT INTO SYS_UNIID VALUES ('SA_ORDER_LINE', 5)");
            Order master = Fetch(1);
            master.Amount = 99;
            OrderLine old = EntityHelper.FetchData<TkEntities, OrderLine>(null, null, 0, 0).Single();

            EntityHelper.Save<TkEntities, Order, OrderLine>(new SimpleChangedData<Order>(null, List(master), null),
                new SimpleChangedData<OrderLine>(List(new OrderLine { OrderId = 1, Name = "new" }), null, List(old)));

            Assert.Equal(99, Fetch(1).Amount);
            Assert.Equal("6:1:new", string.Join(",", EntityHelper.FetchData<TkEntities, OrderLine>(null, null, 0, 0).Select(line => line.Id + ":" + line.OrderId + ":" + line.Name)));
        }
    
        [Fact]
        public void EntityVirtualList_ReadsPages_AddsEditsRemoves_AndSavesThroughItsContext()
        {
            EntityDatabase.Create("INSERT INTO SA_ORDER (Id, Name, Amount) VALUES (1, 'a', 1), (2, 'b', 2), (3, 'c', 3), (4, 'd', 4), (5, 'e', 5)",
                "INSERT INTO SYS_UNIID VALUES ('SA_ORDER', 10)");
            var list = new OrderList();
            string Rows() => string.Join(",", list.Select(view => view.Data.Id + ":" + view.Data.Name));

            Assert.Equal(5, list.Count);
            // The default order is key descending.
            Assert.Equal("5:e,4:d,3:c,2:b,1:a", Rows());
            // The index comes from OrderIndexSql: row 2 has three larger ids, so its index is 3.
            Assert.Equal(3, list.GetIndexOf(list[3].Data));

            EntityObjectView<Order> view = list[0];
            view.BeginEdit();
            view["Name"] = "renamed";
            view.EndEdit();
            // Index 4 is row 1:a.
            list.RemoveAt(4);
            list.Add(new Order { Name = "new" });
            list.SaveChanges(true);

            // The save gives the new row 11 from SYS_UNIID and deletes 1, and the reload puts 11
            // first by key descending.
            Assert.Equal("11:new,5:renamed,4:d,3:c,2:b", Rows());
            Assert.False(list.HasChanged);
        }

        [Fact]
        public void ViewListCreators_KeepTheirChangedHandlersOnEveryListTheyCreate()
        {
            EntityDatabase.Create("INSERT INTO SA_CODE VALUES ('01', 'a', 'A')");
            IViewListCreator[] creators = { new ChildEntityViewListCreator<TkEntities, Code>(null, null, 2, 2),
                new SingleEntityViewListCreator<TkEntities, Code> { MaxBlockCount = 2, BlockSize = 2 } };

            foreach (IViewListCreator creator in creators)
            {
                var fired = new List<string>();
                // Builds a new delegate on each call, so removing dropped takes off only that one.
                EventHandler<Data.ListChangedEventArgs> Handler(string name) => (sender, e) => fired.Add(name);
                EventHandler<Data.ListChangedEventArgs> dropped = Handler("dropped");
                creator.Changed += Handler("first");
                creator.Changed += dropped;
                creator.Changed -= dropped;
                // The view created here has nothing removed from it, so it fires nothing. Removing
                // a row from the second view fires the handlers attached at that point, with
                // dropped already gone.
                creator.CreateView(null);
                creator.Changed += Handler("later");
                creator.CreateView(null).RemoveAt(0);

                Assert.Equal(new[] { "first", "later" }, fired);
            }
        }

        [Fact]
        public void EntityEasySearch_FindsCodesByIdNameAndPinyinColumn()
        {
            EntityDatabase.Create("INSERT INTO SA_CODE VALUES ('01', '北京', 'BJ'), ('02', '南京', 'NJ'), ('11', '北海', 'BH')");
            var classic = new EntityEasySearch<TkEntities, Code>();
            var codeTable = new StandardCodeTableEntityEasySearch<TkEntities, Code>();
            string Ids(IList codes) => string.Join(",", codes.Cast<Code>().Select(code => code.Id));

            foreach (EntityEasySearch<TkEntities, Code> search in new[] { classic, codeTable })
            {
                // "0" matches codes that start with it, and results come back by key descending,
                // 02 before 01.
                Assert.Equal("02,01", Ids(search.FastSearch("0")));
                Assert.Equal("11,01", Ids(search.FastSearch("北")));
                // Lower-case b finds BJ and BH in the pinyin column with both searches.
                Assert.Equal("11,01", Ids(search.FastSearch("b")));
            }
            // the name is matched anywhere in it, the code and the pinyin from their start
            Assert.Equal("02,01", Ids(classic.FastSearch("京")));
            // FindByKey looks a code up by its id, and GetValue gives that id back.
            Code found = (Code)classic.FindByKey("11");
            Assert.Equal("北海", found.Name);
            Assert.Equal("11", classic.GetValue(found));
        }

        /// <summary>
        /// A grid's list of orders. Its collection view is WPF's, which Mono lacks: this one only reloads the list
        /// when refreshed, as VirtualListCollectionView does when nothing is pending.
        /// </summary>
        private sealed class OrderList : EntityVirtualList<TkEntities, Order>
        {
            public OrderList()
                : base(null, null, new OrderIndexSql(), 2, 2)
            {
            }

            /// <summary>
            /// Builds a new proxy on each read. Its only state is the list.
            /// </summary>
            public override ICollectionView CollectionView => (ICollectionView)new ReloadingView(this).GetTransparentProxy();
        }

        /// <summary>
        /// Counts the rows with a greater id, which is the row's position under key-descending
        /// order. builder and sort are not used, so the count fits only the default order.
        /// </summary>
        private sealed class OrderIndexSql : IIndexSqlBuilder<Order>
        {
            // the position of a row in the default order, the key descending
            public string GetIndexSql(IParamBuilder builder, SortDescriptionCollection sort, Order entity) =>
                "SELECT COUNT(*) FROM SA_ORDER WHERE Id > " + entity.Id;
        }

        private sealed class ReloadingView : RealProxy
        {
            private readonly IList fList;

            public ReloadingView(IList list)
                : base(typeof(ICollectionView))
            {
                fList = list;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Refresh clears the list so its next read fetches again. Every other call is
                // answered with no return value and no out arguments.
                if (call.MethodName == "Refresh")
                    fList.Clear();
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
