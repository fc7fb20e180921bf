/*
 * Tests toolkit pieces that run without a database: a sort list round-tripped through
 * DataContractSerializer, per-page-style flags on field attributes, WcfUtil's serializing of
 * changed data, the reference data built from FieldRef and TableName attributes and held in
 * CacheManager, and an int-keyed tree over three fixed rows. Each test builds its own input. The
 * only shared state is the cache entry for Employee, which the first FieldRef test reads twice.
 * Dept, Employee, Team, Dir and DirTree are fixtures for these tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    public class SortPersistenceTests
    {
        [Fact]
        public void SortOrderSurvivesSerialization()
        {
            var sort = new SortDescriptionCollection
            {
                new SortDescription("Name", ListSortDirection.Descending),
                new SortDescription("Id", ListSortDirection.Ascending)
            };
            // SortCollection is the object that gets written and read. CreateSortCollection turns
            // it back, and Assert.Equal compares the entries in order, so both the order of the
            // two sorts and their directions are checked.
            var serializer = new DataContractSerializer(typeof(SortCollection));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new SortCollection(sort));
            // Rewinding is required: WriteObject leaves the stream at its end, where ReadObject
            // would find nothing.
            stream.Position = 0;

            SortDescriptionCollection restored = ((SortCollection)serializer.ReadObject(stream)).CreateSortCollection();

            Assert.Equal(sort, restored);
        }
    }

    public class FieldDisplayTests
    {
        [Fact]
        public void ReadOnlyPerPageStyleFallsBackToTheDefault()
        {
            var display = new FieldDisplayAttribute { ReadOnly = true };
            // Only Edit gets its own value. Search has none and falls back to the default ReadOnly
            // = true.
            display.SetReadOnly(PageStyle.Edit, false);

            Assert.False(display.GetReadOnly(PageStyle.Edit));
            Assert.True(display.GetReadOnly(PageStyle.Search));
        }

        [Fact]
        public void ControlIsShownInEveryPageStyleByDefault()
        {
            var ctrl = new WpfCtrlAttribute(WpfCtrlType.Text, 3);
            Assert.Equal(PageStyle.Edit | PageStyle.ReadReview | PageStyle.Search, ctrl.DefaultShow);
        }
    }

    public class WcfUtilTests
    {
        [Fact]
        public void ChangedDataRoundTrip()
        {
            // The deleted list is empty but not null. Assert.Empty below fails on null, so this
            // checks that an empty list survives the round trip.
            var data = new SimpleChangedData<string>(new List<string> { "a" }, new List<string> { "b", "c" }, new List<string>());

            // The declared type is the interface, so the concrete generic type has to be listed as
            // known on both sides. Without it, writing fails, as the next test shows.
            string text = WcfUtil.Serialize<IChangedData>(data, new[] { typeof(SimpleChangedData<string>) });
            var back = WcfUtil.Deserialize<IChangedData>(text, new[] { typeof(SimpleChangedData<string>) });

            var typed = Assert.IsType<SimpleChangedData<string>>(back);
            Assert.Equal(new[] { "a" }, typed.AddedData);
            Assert.Equal(new[] { "b", "c" }, typed.ModifiedData);
            Assert.Empty(typed.DeletedData);
        }

        [Fact]
        public void UnknownTypesAndMissingDataAreRefused()
        {
            var data = new SimpleChangedData<int>(new List<int> { 1 }, new List<int>(), new List<int>());
            Assert.Throws<SerializationException>(() => WcfUtil.Serialize<IChangedData>(data));
            Assert.Throws<ArgumentException>(() => WcfUtil.Deserialize<IChangedData>(""));
            Assert.Throws<ArgumentNullException>(() => WcfUtil.Serialize<IChangedData>(null));
        }
    }

    [TableName("DEPT")]
    public class Dept
    {
        public int Id { get; set; }
    }

    [FieldRef("DeptId")]
    public class Employee
    {
        public int DeptId { get; set; }

        public Dept DeptIdRecord { get; set; }
    }

    [FieldRef("Boss")]
    public class Team
    {
        public string Boss { get; set; }
    }

    public class FieldRefTests
    {
        [Fact]
        public void ReferencesOfATypeAreReadOnceFromItsAttributes()
        {
            // The key is the type's name. The creator reads the attributes only when that key
            // isn't cached yet.
            FieldRefData data = CacheManager.GetItem(typeof(Employee).ToString(), FieldRefDataCacheCreator.Creator, typeof(Employee));

            // Employee has one FieldRef, so exactly one element is expected. DeptIdRecord supplies
            // the type Dept, Dept's TableName supplies the table, and the int DeptId supplies the
            // data type.
            FieldRefElement element = data.RefFields.Single();
            Assert.Equal("DeptId", element.Property.Name);
            Assert.Equal(typeof(Dept), element.RefObjectType);
            Assert.Equal("DEPT", element.RefTableName);
            Assert.Equal("Id", element.RefFieldName);
            Assert.Equal(XmlDataType.Int, element.DataType);
            Assert.IsType<Dept>(element.Dummy);
            // A second request returns the same object, so the attributes were read only once.
            Assert.Same(data, CacheManager.GetItem(typeof(Employee).ToString(), FieldRefDataCacheCreator.Creator, typeof(Employee)));
        }

        [Fact]
        public void AReferenceWithoutItsRecordPropertyIsAnError()
        {
            var ex = Assert.Throws<ToolkitException>(() => CacheManager.GetItem(typeof(Team).ToString(), FieldRefDataCacheCreator.Creator, typeof(Team)));
            // The message names the referencing property's name plus Record, since Team has no
            // BossRecord.
            Assert.Contains("BossRecord", ex.Message);
        }
    }

    public class Dir : EntityObject, IDbIntTreeNode
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public int RootId => 0;

        public string Name { get; set; }

        public string Layer { get; set; }

        public short IsLeaf { get; set; }
    }

    public class DirTree : BaseEntityTree<Dir>
    {
        public readonly List<Dir> Dirs = new List<Dir>
        {
            new Dir { Id = 1, ParentId = -1, Name = "root" },
            new Dir { Id = 2, ParentId = 1, Name = "docs", IsLeaf = 1 },
            new Dir { Id = 3, ParentId = 1, Name = "src", IsLeaf = 1 }
        };

        private IntTreeNode<Dir> Node(Dir dir) => new IntTreeNode<Dir>(this, dir);

        /// <summary>
        /// Node ids travel as strings, so the int parent id is compared as text: for example, "1"
        /// finds docs and src.
        /// </summary>
        public override IEnumerable GetChildNodes(string parentId) =>
            Dirs.Where(dir => dir.ParentId.ToString() == parentId).Select(Node).ToList();

        public override IEnumerable GetDisplayTreeNodes(string id) => RootNodes;

        /// <summary>
        /// SingleOrDefault gives null for an unknown id, such as the root's parent -1.
        /// </summary>
        public override ITreeNode GetTreeNode(string id) => Dirs.Where(dir => dir.Id.ToString() == id).Select(Node).SingleOrDefault();

        /// <summary>
        /// Walks in pre-order: the node, then each child's own descendants. For "1" the ids come
        /// out as 1, 2, 3.
        /// </summary>
        public override IEnumerable GetDescendants(string id) =>
            new[] { GetTreeNode(id) }.Concat(GetChildNodes(id).Cast<ITreeNode>().SelectMany(node => GetDescendants(node.Id).Cast<ITreeNode>()));
    }

    public class IntTreeNodeTests
    {
        [Fact]
        public void NodesWalkTheTreeByTheirIntKeys()
        {
            var tree = new DirTree();
            var root = (ITreeNode)tree.RootNodes.Cast<object>().Single();

            Assert.Equal("1", root.Id);
            Assert.Equal("root", root.Name);
            Assert.True(root.HasChildren);
            Assert.Equal(new[] { "docs", "src" }, root.Children.Cast<ITreeNode>().Select(node => node.Name));
            Assert.Equal(new[] { "1", "2", "3" }, root.AllDescendants.Cast<ITreeNode>().Select(node => node.Id));

            ITreeNode docs = root.Children.Cast<ITreeNode>().First();
            Assert.False(docs.HasChildren);
            Assert.Equal("1", docs.ParentId);
            Assert.Equal("root", docs.Parent.Name);
            // The root's parent id -1 matches no row, and Parent is expected to be null.
            Assert.Null(root.Parent);
        }
    }
}
