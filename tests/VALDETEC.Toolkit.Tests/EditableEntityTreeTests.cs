/*
 * Tests the editing workflow of BaseEditableEntityTree through its ITreeView interface on an
 * in-memory department tree. DeptTree plays the program's side: FetchTree returns copies of the
 * rows under a layer prefix, and Save records each change it receives as a text line and applies
 * it to Rows. Each test adds, renames, cancels, deletes, moves or sorts nodes. It then checks both
 * the recorded lines and the tree as read again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    public class EditableEntityTreeTests
    {
        /// <summary>
        /// A program's department tree on rows in memory; its Save persists the changes it receives and gives new rows their ids.
        /// </summary>
        private sealed class DeptTree : BaseEditableEntityTree<Model.Dept, string>
        {
            /// <summary>
            /// Each level adds three digits to the parent's layer: for example, accounts is
            /// 000000000 under finance at 000000, under head office at 000.
            /// </summary>
            public readonly List<Model.Dept> Rows = new List<Model.Dept>
            {
                Row("1", "head office", "000", "0"),
                Row("2", "finance", "000000", "1"),
                Row("3", "accounts", "000000000", "2"),
                Row("4", "sales", "000001", "1")
            };

            public readonly List<string> Received = new List<string>();

            public DeptTree()
                : base(String.Empty)
            {
            }

            public override string RootParentId => "0";

            public static Model.Dept Row(string id, string name, string layer, string parentId, short isLeaf = 0) =>
                new Model.Dept { Id = id, Name = name, Layer = layer, ParentId = parentId, IsLeaf = isLeaf };

            /// <summary>
            /// Returns copies, so the tree never holds the stored rows and changes reach Rows only
            /// through Save. The comparison is ordinal because layers are digit strings.
            /// </summary>
            public override Model.Dept[] FetchTree(string rootLayer) =>
                Rows.Where(row => row.Layer.StartsWith(rootLayer, StringComparison.Ordinal)).Select(row => Row(row.Id, row.Name, row.Layer, row.ParentId, row.IsLeaf)).ToArray();

            public override void Save(IChangedData<Model.Dept> changedData)
            {
                foreach (Model.Dept dept in changedData.AddedData)
                {
                    Received.Add($"+{dept.Id}/{dept.Name}/{dept.Layer}/{dept.ParentId}");
                    // The stored id is the count plus one, so with four rows the added row becomes
                    // 5. The tree's own id, such as New.1, is only recorded.
                    Rows.Add(Row((Rows.Count + 1).ToString(), dept.Name, dept.Layer, dept.ParentId));
                }
                foreach (Model.Dept dept in changedData.ModifiedData)
                {
                    Received.Add($"~{dept.Id}/{dept.Name}/{dept.Layer}/{dept.ParentId}/{dept.IsLeaf}");
                    Rows[Rows.FindIndex(row => row.Id == dept.Id)] = Row(dept.Id, dept.Name, dept.Layer, dept.ParentId, dept.IsLeaf);
                }
                foreach (Model.Dept dept in changedData.DeletedData)
                {
                    Received.Add($"-{dept.Id}");
                    Rows.RemoveAll(row => row.Id == dept.Id);
                }
            }
        }

        private static ITreeNode Child(ITreeNode parent, string name) => parent.Children.Cast<ITreeNode>().Single(node => node.Name == name);

        private static string[] Names(IEnumerable nodes) => nodes.Cast<ITreeNode>().Select(node => node.Name).OrderBy(name => name).ToArray();

        [Fact]
        public void EditsReachTheProgramsSave_AndTheTreeIsReadAgainAfterwards()
        {
            var tree = new DeptTree();
            ITreeView view = tree;
            // The root is looked up anew each time, because the tree is read again after a save.
            ITreeNode Root() => tree.RootNodes.Cast<ITreeNode>().Single();
            BaseObjectView<Model.Dept> Editing() => (BaseObjectView<Model.Dept>)view.CurrentView;

            view.Modify(Child(Root(), "finance"));
            Editing()["Name"] = "finance dept";
            view.Save();
            Assert.Equal(new[] { "accounts" }, Names(Child(Root(), "finance dept").Children));

            view.AddChild(Root());
            // A new child takes its parent's id before it is saved.
            Assert.Equal("1", view.Current.ParentId);
            Editing()["Name"] = "audit";
            Editing()["Layer"] = "000002";
            view.Save();
            Assert.Equal("5", Child(Root(), "audit").Id);

            view.AddChild(Child(Root(), "sales"));
            Editing()["Name"] = "temp";
            view.Cancel();
            Assert.Empty(Child(Root(), "sales").Children);

            // Deleting finance also removes accounts under it. The lines also show the earlier
            // rename and add, with the new row sent as New.1.
            view.Delete(Child(Root(), "finance dept"), true);
            Assert.Equal(new[] { "~2/finance dept/000000/1/0", "+New.1/audit/000002/1", "-2", "-3" }, tree.Received);
            Assert.Equal(new[] { "audit", "sales" }, Names(Root().Children));
            Assert.Equal(CollectionStatus.None, view.CurrentStatus);
        }

        [Fact]
        public void MovingAndSortingNodes_SavesTheNewParentsLayersAndLeafFlags()
        {
            var tree = new DeptTree();
            tree.Rows.Add(DeptTree.Row("5", "ledger", "000000000000", "3"));
            ITreeView view = tree;
            ITreeNode Root() => tree.RootNodes.Cast<ITreeNode>().Single(node => node.Name == "head office");
            void Saved(params string[] rows)
            {
                Assert.Equal(rows, tree.Received);
                tree.Received.Clear();
            }

            // sales had no children, so finance takes sales's layer plus 000 and its subtree
            // follows. sales is sent with leaf flag 0.
            view.Move(Child(Root(), "finance"), Child(Root(), "sales"));
            // the old parent keeps a child: its leaf flag is left as it is
            Saved("~4/sales/000001/1/0", "~2/finance/000001000/4/0", "~3/accounts/000001000000/2/0", "~5/ledger/000001000000000/3/0");
            Assert.Equal(new[] { "sales" }, Names(Root().Children));
            Assert.Equal(new[] { "accounts" }, Names(Child(Child(Root(), "sales"), "finance").Children));

            // finance moves to the top with parent 0 and the next free layer, 001. sales, now
            // childless, gets leaf flag 1.
            view.MoveTop(Child(Child(Root(), "sales"), "finance"));
            Saved("~4/sales/000001/1/1", "~2/finance/001/0/0", "~3/accounts/001000/2/0", "~5/ledger/001000000/3/0");
            Assert.Equal(new[] { "finance", "head office" }, Names(tree.RootNodes));

            ITreeNode finance = tree.RootNodes.Cast<ITreeNode>().Single(node => node.Name == "finance");
            // Up swaps finance with head office: finance takes 000, head office takes 001, and
            // each subtree's layers follow.
            view.Sort(finance, TreeNodeMoveDirection.Up);
            Saved("~2/finance/000/0/0", "~3/accounts/000000/2/0", "~5/ledger/000000000/3/0", "~1/head office/001/0/0", "~4/sales/001001/1/1");
            // head office is already last, so nothing changes and nothing is saved.
            view.Sort(Root(), TreeNodeMoveDirection.Down);
            Saved();
        }
    }
}
