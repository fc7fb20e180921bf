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
            public readonly List<Model.Dept> Rows = new List<Model.Dept>
            {
                Row("1", "head office", "000", "0"),
                Row("2", "finance", "000000", "1"),
                Row("3", "accounts", "000000000", "2"),
                Row("4", "sales", "000001", "1")
            };

            public readonly List<string> Received = new List<string>();

            public DeptTree()
                : base("000")
            {
            }

            public override string RootParentId => "0";

            private static Model.Dept Row(string id, string name, string layer, string parentId) =>
                new Model.Dept { Id = id, Name = name, Layer = layer, ParentId = parentId };

            public override Model.Dept[] FetchTree(string rootLayer) =>
                Rows.Where(row => row.Layer.StartsWith(rootLayer, StringComparison.Ordinal)).Select(row => Row(row.Id, row.Name, row.Layer, row.ParentId)).ToArray();

            public override void Save(IChangedData<Model.Dept> changedData)
            {
                foreach (Model.Dept dept in changedData.AddedData)
                {
                    Received.Add($"+{dept.Id}/{dept.Name}/{dept.Layer}/{dept.ParentId}");
                    Rows.Add(Row((Rows.Count + 1).ToString(), dept.Name, dept.Layer, dept.ParentId));
                }
                foreach (Model.Dept dept in changedData.ModifiedData)
                {
                    Received.Add($"~{dept.Id}/{dept.Name}");
                    Rows.Single(row => row.Id == dept.Id).Name = dept.Name;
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
            ITreeNode Root() => tree.RootNodes.Cast<ITreeNode>().Single();
            BaseObjectView<Model.Dept> Editing() => (BaseObjectView<Model.Dept>)view.CurrentView;

            view.Modify(Child(Root(), "finance"));
            Editing()["Name"] = "finance dept";
            view.Save();
            Assert.Equal(new[] { "accounts" }, Names(Child(Root(), "finance dept").Children));

            view.AddChild(Root());
            Assert.Equal("1", view.Current.ParentId);
            Editing()["Name"] = "audit";
            Editing()["Layer"] = "000002";
            view.Save();
            Assert.Equal("5", Child(Root(), "audit").Id);

            view.AddChild(Child(Root(), "sales"));
            Editing()["Name"] = "temp";
            view.Cancel();
            Assert.Empty(Child(Root(), "sales").Children);

            view.Delete(Child(Root(), "finance dept"), true);
            Assert.Equal(new[] { "~2/finance dept", "+New.1/audit/000002/1", "-2", "-3" }, tree.Received);
            Assert.Equal(new[] { "audit", "sales" }, Names(Root().Children));
            Assert.Equal(CollectionStatus.None, view.CurrentStatus);
        }
    }
}
