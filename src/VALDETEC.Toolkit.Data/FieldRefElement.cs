/*
 * Resolves one FieldRefAttribute against an entity type. It finds the key property and its
 * companion "Record" property, then settles the referenced type and table, the data type of the
 * query parameter, and the referenced key field. It also attaches a cached default instance of the
 * referenced type. Unspecified attribute values fall back to defaults derived from the properties.
 */
using System;
using System.Reflection;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Cache;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 表示字段的参照关系信息。
    /// </summary>
    public sealed class FieldRefElement
    {
        private FieldRefElement()
        { }
        /// <summary>
        /// 获取参照字段名关联的数据实体属性。
        /// </summary>
        public PropertyInfo Property
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取参照记录数据的属性。
        /// </summary>
        public PropertyInfo RecordProperty
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取被参照的字段的名称。
        /// </summary>
        public string RefFieldName
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取被参照的表名。
        /// </summary>
        public string RefTableName
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取被参照的数据对象类型。
        /// </summary>
        public Type RefObjectType
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取请求数据需要的参数类型。
        /// </summary>
        public XmlDataType DataType
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取当前实体对象的替身对象。
        /// </summary>
        public object Dummy
        {
            get;
            private set;
        }
        internal static FieldRefElement CreateRefElement(Type type, FieldRefAttribute attribute)
        {
            // For example, a FieldName of "DeptId" looks for a property named "DeptIdRecord".
            string recordProName = attribute.FieldName + "Record";
            var element = new FieldRefElement
            {
                Property = type.GetProperty(attribute.FieldName),
                RecordProperty = type.GetProperty(recordProName),
            };
            // Both properties must exist; the messages name the type and the missing property.
            TkDebug.AssertNotNull(element.Property, string.Format(ObjectUtil.SysCulture,
                "类型{0}没有包含{1}属性", type, attribute.FieldName), null);
            TkDebug.AssertNotNull(element.RecordProperty, string.Format(ObjectUtil.SysCulture,
                "类型{0}没有包含{1}属性", type, recordProName), null);

            // When neither a type nor a table is given, the type comes from the Record property.
            // When a type is given, it wins and the table is derived from it, even if a table name
            // was also set. When only a table is given, the type is resolved from that name.
            if (attribute.RefObjectType == null && string.IsNullOrEmpty(attribute.RefTableName))
            {
                element.RefObjectType = element.RecordProperty.PropertyType;
                element.RefTableName = TableNameAttribute.GetTableName(element.RefObjectType);
            }
            else if (attribute.RefObjectType != null)
            {
                element.RefObjectType = attribute.RefObjectType;
                element.RefTableName = TableNameAttribute.GetTableName(element.RefObjectType);
            }
            else
            {
                element.RefTableName = attribute.RefTableName;
                element.RefObjectType = EntityTypeResolver.GetClientType(attribute.RefTableName);
            }


            // An explicit DataType wins; otherwise the XML data type is mapped from the key
            // property's CLR type.
            if (attribute.UseDataType)
                element.DataType = attribute.DataType;
            else
                element.DataType = DataSetUtil.ConvertTypeToXmlDataType(element.Property.PropertyType);

            if (string.IsNullOrEmpty(attribute.RefKeyFieldName))
            {
                // With no key field named, the referenced record is matched on its "Id" field.
                element.RefFieldName = "Id";
            }
            else
                element.RefFieldName = attribute.RefKeyFieldName;
            // The dummy is cached under the referenced type's ToString key, so every element
            // referring to the same type shares one instance.
            element.Dummy = CacheManager.GetItem<DummyObject>(element.RefObjectType.ToString(), DummyObjectCacheCreator.Creator, element.RefObjectType).Dummy;

            return element;
        }
    }
}
