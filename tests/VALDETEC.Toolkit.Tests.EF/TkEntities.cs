// Test data: a program's EF4 model over the toolkit's entity bases (TkModel.csdl/.ssdl/.msl beside it).
using System;
using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Tests.Model;

[assembly: EdmSchema]
[assembly: EdmRelationship("TkModel", "Order_Lines", "Order", RelationshipMultiplicity.One, typeof(Order), "Lines", RelationshipMultiplicity.Many, typeof(OrderLine), true)]
[assembly: EdmRelationship("TkModel", "Dept_Children", "Parent", RelationshipMultiplicity.ZeroOrOne, typeof(Dept), "Children", RelationshipMultiplicity.Many, typeof(Dept), true)]

namespace VALDETEC.Toolkit.Tests.Model
{
    /// <summary>
    /// The program's context, on the connection string "TkEntities" of its configuration.
    /// </summary>
    public class TkEntities : TkObjectContext
    {
        public TkEntities()
            : base("TkEntities")
        {
            // One Add per entity class in this file, pairing each class with a plural set name.
            Add<Order>("Orders");
            Add<OrderLine>("OrderLines");
            Add<Dept>("Depts");
            Add<Code>("Codes");
        }
    }

    /// <summary>
    /// A master row with record info; its lines come over WCF as child changes.
    /// </summary>
    [Serializable, DataContract(IsReference = true), TableName("SA_ORDER"), EdmEntityType(NamespaceName = "TkModel", Name = "Order")]
    public class Order : WcfServerObject, IIntKey, IRecordInfo
    {
        /// <summary>
        /// Backing fields for the properties below. Every setter goes through Set so that changes
        /// are reported.
        /// </summary>
        private int fId, fAmount;
        private string fName, fCreateId, fUpdateId;
        private DateTime fCreateDate, fUpdateDate;

        /// <summary>
        /// Reports the change around the assignment: ReportPropertyChanging before and
        /// ReportPropertyChanged after, both with the calling property's name supplied by
        /// CallerMemberName, e.g. setting Amount passes "Amount". Both notifications are raised
        /// even when the new value equals the old one.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            ReportPropertyChanging(name);
            field = value;
            ReportPropertyChanged(name);
        }

        /// <summary>
        /// Id is the entity key and is non-nullable in the model.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int Id { get => fId; set => Set(ref fId, value); }

        /// <summary>
        /// Name may be null, since EdmScalarProperty leaves IsNullable true by default.
        /// </summary>
        [DataMember, EdmScalarProperty]
        public string Name { get => fName; set => Set(ref fName, value); }

        [DataMember, EdmScalarProperty(IsNullable = false)]
        public int Amount { get => fAmount; set => Set(ref fAmount, value); }

        [DataMember, EdmScalarProperty]
        public string CreateId { get => fCreateId; set => Set(ref fCreateId, value); }

        /// <summary>
        /// The two DateTime columns are non-nullable in the model, while the two id strings beside
        /// them may be null.
        /// </summary>
        [DataMember, EdmScalarProperty(IsNullable = false)]
        public DateTime CreateDate { get => fCreateDate; set => Set(ref fCreateDate, value); }

        [DataMember, EdmScalarProperty]
        public string UpdateId { get => fUpdateId; set => Set(ref fUpdateId, value); }

        [DataMember, EdmScalarProperty(IsNullable = false)]
        public DateTime UpdateDate { get => fUpdateDate; set => Set(ref fUpdateDate, value); }

        /// <summary>
        /// The name must match the assembly-level relationship "TkModel.Order_Lines", whose "Lines"
        /// end holds many OrderLine rows for one Order.
        /// </summary>
        protected override void OnInitRelation() =>
            AddChildRelation(new ChildRelation<OrderLine>(this, "TkModel.Order_Lines", "Lines"));
    }

    /// <summary>
    /// OrderLine is the Many end of Order_Lines. Unlike Order, it has no record-info columns and
    /// adds no child relation of its own.
    /// </summary>
    [Serializable, DataContract(IsReference = true), TableName("SA_ORDER_LINE"), EdmEntityType(NamespaceName = "TkModel", Name = "OrderLine")]
    public class OrderLine : WcfServerObject, IIntKey
    {
        private int fId, fOrderId;
        private string fName;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            ReportPropertyChanging(name);
            field = value;
            ReportPropertyChanged(name);
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int Id { get => fId; set => Set(ref fId, value); }

        /// <summary>
        /// A non-nullable int, so an unset value is stored as 0.
        /// </summary>
        [DataMember, EdmScalarProperty(IsNullable = false)]
        public int OrderId { get => fOrderId; set => Set(ref fOrderId, value); }

        [DataMember, EdmScalarProperty]
        public string Name { get => fName; set => Set(ref fName, value); }
    }

    /// <summary>
    /// A tree node: roots have ParentId "0"; new children come over WCF as child changes.
    /// </summary>
    [Serializable, DataContract(IsReference = true), TableName("SA_DEPT"), EdmEntityType(NamespaceName = "TkModel", Name = "Dept")]
    public class Dept : ServerEntityObject, IDbStringTreeNode, IStringKey
    {
        /// <summary>
        /// Dept is keyed by a string, while Order and OrderLine are keyed by int.
        /// </summary>
        private string fId, fName, fLayer, fParentId;
        private short fIsLeaf;

        /// <summary>
        /// Unlike Order, which adds its relation in OnInitRelation, Dept adds it here and again
        /// after deserialization, because deserialization does not run constructors.
        /// </summary>
        public Dept()
        {
            Relate();
        }

        [OnDeserialized]
        private void Relate(StreamingContext context) => Relate();

        /// <summary>
        /// Dept_Children refers to Dept itself: the Parent end is ZeroOrOne and the Children end is
        /// Many.
        /// </summary>
        private void Relate() => AddChildRelation(new ChildRelation<Dept>(this, "TkModel.Dept_Children", "Children"));

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            ReportPropertyChanging(name);
            field = value;
            ReportPropertyChanged(name);
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string Id { get => fId; set => Set(ref fId, value); }

        [DataMember, EdmScalarProperty]
        public string Name { get => fName; set => Set(ref fName, value); }

        [DataMember, EdmScalarProperty]
        public string Layer { get => fLayer; set => Set(ref fLayer, value); }

        /// <summary>
        /// A short rather than a bool, and non-nullable in the model.
        /// </summary>
        [DataMember, EdmScalarProperty(IsNullable = false)]
        public short IsLeaf { get => fIsLeaf; set => Set(ref fIsLeaf, value); }

        [DataMember, EdmScalarProperty]
        public string ParentId { get => fParentId; set => Set(ref fParentId, value); }

        /// <summary>
        /// A constant with no backing field, DataMember or EdmScalarProperty, so it is neither
        /// serialized nor mapped.
        /// </summary>
        public string RootId => "0";
    }

    /// <summary>
    /// A code table with its pinyin column.
    /// </summary>
    [Serializable, DataContract(IsReference = true), TableName("SA_CODE"), EdmEntityType(NamespaceName = "TkModel", Name = "Code")]
    [EasySearchEntity("Name", PyField = "Py")]
    public class Code : BaseEntityObject, IStringKey
    {
        /// <summary>
        /// Unlike the other three entities, Code derives from BaseEntityObject, and its properties
        /// carry EdmScalarProperty only, without DataMember.
        /// </summary>
        private string fId, fName, fPy;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            ReportPropertyChanging(name);
            field = value;
            ReportPropertyChanged(name);
        }

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string Id { get => fId; set => Set(ref fId, value); }

        [EdmScalarProperty]
        public string Name { get => fName; set => Set(ref fName, value); }

        /// <summary>
        /// Py is the field that PyField of EasySearchEntity names alongside Name.
        /// </summary>
        [EdmScalarProperty]
        public string Py { get => fPy; set => Set(ref fPy, value); }
    }
}
