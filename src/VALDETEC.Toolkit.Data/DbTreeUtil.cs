/*
 * Assigns hierarchical layer codes to string-keyed tree records. Each tree level appends a
 * three-digit, zero-padded segment to its parent's code. SetTree marks the new node as a leaf and
 * gets its code from GetLayer. GetLayer queries the highest existing sibling segment and
 * increments it; for a non-root node, it also clears the leaf flag on the parent entity it
 * fetches.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Objects;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    public static class DbTreeUtil
    {
        public static void SetTree(IDbStringTreeNode treeField, IObjectSet objectSet)
        {
            treeField.IsLeaf = 1;
            treeField.Layer = GetLayer(treeField, objectSet);
        }

        internal static string AddLayer(string value)
        {
            // For example, "007" becomes 8 and then "008". A segment of "999" becomes "1000",
            // because PadLeft never shortens a string.
            int i = int.Parse(value, ObjectUtil.SysCulture) + 1;
            return i.ToString(ObjectUtil.SysCulture).PadLeft(3, '0');
        }

        public static string GetLayer(IDbStringTreeNode treeField, IObjectSet objectSet)
        {
            string fieldString;
            // A node whose parent is the root is top level, so its segment is the first three
            // characters of Layer (Entity SQL Substring is 1-based).
            if (treeField.RootId == treeField.ParentId)
            {
                fieldString = "Max(Substring(it.Layer, 1, 3))";

                var query = objectSet.Fetch(fieldString, null);
                using (var records = query.Execute(MergeOption.AppendOnly))
                {
                    var record = records.FirstOrDefault();
                    string value = record[0].ToString();
                    // With no top-level rows yet, the first code is "000".
                    if (string.IsNullOrEmpty(value))
                        return "000";
                    return AddLayer(value);
                }
            }
            else
            {
                var builder = EntityParamBuilder.CreateEqualSql("Id", XmlDataType.String, treeField.ParentId);
                ObjectResult results = objectSet.Fetch(builder);
                object obj;
                using (results)
                {
                    obj = EnumerableUtil.First(results);
                }
                IDbTreeNode parent = obj.Convert<IDbTreeNode>();
                // The leaf flag is changed on the fetched parent object, because that parent now
                // gains a child.
                if (parent.IsLeaf == 1)
                    parent.IsLeaf = 0;
                string layer = parent.Layer;
                // For a parent layer of "003001" (length 6), this reads Substring(it.Layer, 7, 3)
                // over every row whose Layer starts with "003001".
                fieldString = string.Format(ObjectUtil.SysCulture,
                    "Max(Substring(it.Layer, {0}, 3))", layer.Length + 1);
                var query = objectSet.Fetch(fieldString, EntityParamBuilder.CreateStartsWithSql("Layer", XmlDataType.String, layer));
                using (var records = query.Execute(MergeOption.AppendOnly))
                {
                    var record = records.FirstOrDefault();
                    string value = record[0].ToString();
                    if (string.IsNullOrEmpty(value))
                        return layer + "000";
                    // For a maximum child segment of "002" under "003001", the result is "003001"
                    // + "003" = "003001003".
                    return layer + AddLayer(value.Substring(value.Length - 3));
                }
            }
        }
    }
}
