/*
 * Exercises the paged virtual list over an in-memory provider. It covers reading rows, tracking
 * added, edited and removed rows as changes to save, evicting cached pages, and mapping between
 * list positions and data indexes. MemoryRowProvider serves ten rows page by page and records each
 * page index it is asked for, so the cache test can see exactly which pages were fetched. Each
 * test gets its own provider and list, because xUnit creates a new instance of the class for every
 * test.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    public class Row
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Rows in memory, served page by page; counts the pages fetched.
    /// </summary>
    public class MemoryRowProvider : IPageDataProviderFactory<Row>
    {
        public readonly List<Row> Rows;
        public readonly List<int> FetchedPages = new List<int>();

        public MemoryRowProvider(int count)
        {
            Rows = Enumerable.Range(0, count).Select(i => new Row { Id = i, Name = "r" + i }).ToList();
        }

        public int Count => Rows.Count;

        /// <summary>
        /// Ignores the filter and the sort and serves itself, so every page comes from the same ten
        /// rows.
        /// </summary>
        public IPageDataProvider<Row> Create(IParamBuilder builder, SortDescriptionCollection sortDesc) => this;

        public Row[] FetchData(int pageIndex, int pageSize)
        {
            FetchedPages.Add(pageIndex);
            return Rows.Skip(pageIndex * pageSize).Take(pageSize).ToArray();
        }

        public Row CreateNewItem() => new Row();

        public int IndexOf(Row data) => Rows.IndexOf(data);
    }

    public class VirtualListTests
    {
        private readonly MemoryRowProvider fProvider = new MemoryRowProvider(10);
        private readonly ObjectVirtualList<Row> fList;

        public VirtualListTests()
        {
            // The same 2 and 3 that the cache test passes, which its fetched pages show to mean
            // pages of three rows with at most two pages kept.
            fList = new ObjectVirtualList<Row>(fProvider, 2, 3);
        }

        private void Rename(int index, string name)
        {
            BaseObjectView<Row> view = fList[index];
            view.BeginEdit();
            view["Name"] = name;
            view.EndEdit();
        }

        private static string Ids(IEnumerable<Row> rows) => string.Join(",", rows.Select(row => row.Id));

        [Fact]
        public void ReadAddEditAndRemoveGiveTheChangesToSave()
        {
            Assert.Equal(10, fList.Count);
            Assert.Equal("r7", fList[7].Data.Name);

            // An added row takes the first position, so positions shift by one: position 2 is row
            // 1 and position 5 is row 4.
            fList.Add(new Row { Id = 100 });
            Rename(2, "renamed");
            fList.RemoveAt(5);

            Assert.Equal(10, fList.Count);
            IChangedData<Row> changes = fList.CreateChangedData();
            Assert.Equal("100", Ids(changes.AddedData));
            Assert.Equal("renamed", changes.ModifiedData.Single().Name);
            Assert.Equal("4", Ids(changes.DeletedData));
        }

        [Fact]
        public void PagesAreFetchedOnceAndTheOldestBlockIsEvicted()
        {
            var cache = new ObjectDataCache<Row>(2, 3, fProvider);
            // Index 0 fetches page 0 (rows 0 to 2), and index 2 is already in it. Index 4 fetches
            // page 1 (rows 3 to 5), so six rows are cached.
            Assert.Equal(0, cache.GetData(0).Id);
            Assert.Equal(2, cache.GetData(2).Id);
            Assert.Equal(4, cache.GetData(4).Id);
            Assert.True(cache.Contains(1));
            Assert.Equal(6, cache.Count);

            cache.GetData(0);
            // Index 0 was read again just before this. Page 3, which holds only row 9, now pushes
            // out page 1, leaving 3 + 1 rows.
            Assert.Equal(9, cache.GetData(9).Id);
            Assert.False(cache.Contains(4));
            Assert.Equal(4, cache.Count);
            // Past the ten rows there is no item, and no page is fetched for it.
            Assert.Null(cache.GetData(11));
            Assert.Equal(new[] { 0, 1, 3 }, fProvider.FetchedPages);
        }

        [Fact]
        public void ANullPageIsAnError()
        {
            var cache = new ObjectDataCache<Row>(2, 3, new NullPageProvider());
            Assert.Throws<ToolkitException>(() => cache.GetData(0));
        }

        private class NullPageProvider : IPageDataProvider<Row>
        {
            public int Count => 1;

            public Row[] FetchData(int pageIndex, int pageSize) => null;

            public Row CreateNewItem() => null;

            public int IndexOf(Row data) => -1;
        }

        [Fact]
        public void IndexMapPutsAddedRowsFirstAndSkipsRemovedRows()
        {
            var map = new IndexMap();
            map.Add();
            map.Add();
            // The two added rows take positions 0 and 1 with data indexes -2 and -1; data row 0
            // follows at position 2.
            Assert.Equal(-2, map.Map2DataIndex(0));
            Assert.Equal(-1, map.Map2DataIndex(1));
            Assert.Equal(0, map.Map2DataIndex(2));

            // Position 3 is data row 1. Remove returns that data index, and afterwards position 3
            // skips on to data row 2.
            Assert.Equal(1, map.Remove(3));
            Assert.Equal(2, map.Map2DataIndex(3));
            Assert.Equal(3, map.Map2VirtualIndex(2));
            Assert.Equal(2, map.NewItemCount);
            Assert.Equal(1, map.RemovedItemCount);
        }

        [Fact]
        public void CancelledEditKeepsTheRowUnchanged()
        {
            BaseObjectView<Row> view = fList[1];
            view.BeginEdit();
            view["Name"] = "draft";
            Assert.Equal("draft", view["Name"]);
            view.CancelEdit();

            Assert.Equal("r1", view["Name"]);
            Assert.Equal(EntityState.Unchanged, fList.GetStatus(view));
            Assert.False(fList.HasChanged);
        }

        [Fact]
        public void EachRowHasTheStatusOfItsChange()
        {
            fList.Add(new Row());
            Rename(1, "x");
            fList.RemoveAt(3);

            // Position 1 is data row 0, which was edited. Position 3 held data row 2, which was
            // removed. Position 2 is data row 1, left untouched.
            Assert.Equal(EntityState.Added, fList.GetStatus(fList[0]));
            Assert.Equal(EntityState.Modified, fList.GetStatus(fList[1]));
            Assert.Equal(EntityState.Unchanged, fList.GetStatus(fList[2]));
            Assert.True(fList.HasChanged);
        }

        [Fact]
        public void RemovingAnAddedRowLeavesNoTrace()
        {
            fList.Add(new Row { Id = 100 });
            fList.RemoveAt(0);

            Assert.Equal(10, fList.Count);
            Assert.False(fList.HasChanged);
            Assert.Empty(fList.CreateChangedData().AddedData);
        }

        [Fact]
        public void RemovingAModifiedRowTurnsIntoADelete()
        {
            Rename(2, "x");
            // With no added rows, position 2 is row 2; removing it after the edit leaves only a
            // delete.
            fList.RemoveAt(2);

            IChangedData<Row> changes = fList.CreateChangedData();
            Assert.Empty(changes.ModifiedData);
            Assert.Equal("2", Ids(changes.DeletedData));
            Assert.Equal(9, fList.Count);
        }

        [Fact]
        public void ChangedIsRaisedByTheFirstChangeAndByClearing()
        {
            var raised = new List<bool>();
            fList.Changed += (sender, e) => raised.Add(e.IsModified);

            Rename(0, "a");
            Rename(1, "b");
            fList.Clear();

            // The second rename raises nothing because the list was already changed; Clear raises
            // once with IsModified false.
            Assert.Equal(new[] { true, false }, raised);
        }
    }
}
