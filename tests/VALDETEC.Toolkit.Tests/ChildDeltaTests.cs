/*
 * Builds a two-table list of child changes over OrderLine objects by reflection, serialises it
 * through WcfUtil with the resolver's SimpleChangedData types as known types, and checks that each
 * table's added, modified and deleted items come back in order. A second test shows that the same
 * payload cannot be read when no known types are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VALDETEC.Toolkit.Data;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// The payload of WcfClientObject.ChildData: the changes of each child table, read back by WcfServerObject/ServerEntityObject.
    /// </summary>
    public class ChildDeltaTests
    {
        private static ChildDeltaDataList CreateDeltaList()
        {
            // Single requires exactly one loaded sample type named OrderLine.
            Type line = SampleEntityFolder.Types.Single(type => type.Name == "OrderLine");
            // Builds a List of OrderLine with one item per name, its Name set by reflection; no
            // names gives an empty list.
            IList Lines(params string[] names)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(line));
                foreach (string name in names)
                {
                    object item = Activator.CreateInstance(line);
                    line.GetProperty("Name").SetValue(item, name);
                    list.Add(item);
                }
                return list;
            }
            // Creates SimpleChangedData of OrderLine through a constructor taking the added,
            // modified and deleted lists in that order, which the assertions rely on.
            IChangedData Changes(IList added, IList modified, IList deleted) =>
                (IChangedData)Activator.CreateInstance(typeof(SimpleChangedData<>).MakeGenericType(line), added, modified, deleted);

            var result = new ChildDeltaDataList();
            // The first table has one added, two modified and no deleted items; the second only
            // one deleted item, both using OrderLine.
            result.AddChildDeltaData("SA_ORDER_LINE", Changes(Lines("added"), Lines("modified 1", "modified 2"), Lines()));
            result.AddChildDeltaData("SA_ORDER_NOTE", Changes(Lines(), Lines(), Lines("deleted")));
            return result;
        }

        /// <summary>
        /// Reads Name from each item's runtime type, so it works on whatever types deserialisation
        /// produced.
        /// </summary>
        private static string[] Names(IEnumerable items) =>
            items.Cast<object>().Select(item => (string)item.GetType().GetProperty("Name").GetValue(item)).ToArray();

        [Fact]
        public void ChildDeltaDataList_RoundTripsThroughWcfUtil_WithTheResolversChangedDataTypes()
        {
            string childData = WcfUtil.Serialize(CreateDeltaList(), EntityTypeResolver.AllSimpleChangedDataTypes);

            ChildDeltaDataList result = WcfUtil.Deserialize<ChildDeltaDataList>(childData, EntityTypeResolver.AllSimpleChangedDataTypes);

            // Table order must survive the round trip, so indexes 0 and 1 below are the two tables
            // as added.
            Assert.Equal(new[] { "SA_ORDER_LINE", "SA_ORDER_NOTE" }, result.Select(delta => delta.TableName));
            Assert.Equal(new[] { "added" }, Names(result[0].ChangedData.AddedObjectData));
            Assert.Equal(new[] { "modified 1", "modified 2" }, Names(result[0].ChangedData.ModifiedObjectData));
            Assert.Empty(result[0].ChangedData.DeletedObjectData);
            Assert.Equal(new[] { "deleted" }, Names(result[1].ChangedData.DeletedObjectData));
        }

        [Fact]
        public void ChildDeltaDataList_CannotBeReadBack_WithoutTheChangedDataTypes()
        {
            string childData = WcfUtil.Serialize(CreateDeltaList(), EntityTypeResolver.AllSimpleChangedDataTypes);

            // Type.EmptyTypes gives the reader no known types, so the generic changed-data payload
            // is expected to fail.
            Assert.Throws<SerializationException>(() => WcfUtil.Deserialize<ChildDeltaDataList>(childData, Type.EmptyTypes));
        }
    }
}
