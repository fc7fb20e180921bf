/*
 * Declares, on an entity class, that one of its fields refers to a record in another table; a
 * class may carry several of these attributes. It only stores values.
 * FieldRefElement.CreateRefElement resolves the stored names and types into properties and
 * defaults.
 */
using System;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 表示字段的参照关系特性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class FieldRefAttribute : Attribute
    {
        /// <summary>
        /// 使用指定字段名初始化 FieldRefAttribute 实例。
        /// </summary>
        /// <param name="fieldName">当前实体表创建参照关系的字段名称。</param>
        public FieldRefAttribute(string fieldName)
        {
            // FieldName names the key property; its companion property is FieldName followed by
            // "Record".
            FieldName = fieldName;
        }
        /// <summary>
        /// 当前实体表（参看创建层次）创建参照关系的字段名称。
        /// <para>使用此名称加上"Record"后缀，就是参照字段的名称</para>
        /// </summary>
        public string FieldName
        {
            get;
            private set;
        }
        /// <summary>
        /// 目标参照数据实体对象的参照字段名称。
        /// </summary>
        public string RefKeyFieldName
        {
            get;
            set;
        }
        /// <summary>
        /// 目标参照数据实体表的名称。
        /// </summary>
        public string RefTableName
        {
            get;
            set;
        }
        /// <summary>
        /// 目标参照数据实体对象的类型。
        /// </summary>
        public Type RefObjectType
        {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置自动加载参照数据所用的参数类型。
        /// </summary>
        public XmlDataType DataType
        {
            get
            {
                return fDataType;
            }
            set
            {
                // Any assignment, even the enum's default value, counts as an explicit choice.
                fDataType = value;
                // This flag lets the resolver tell an unset DataType apart from one deliberately
                // set to the default value; when it is false, the type is inferred from the
                // property.
                fUseDataType = true;
            }
        }
        internal bool UseDataType
        {
            get
            {
                return fUseDataType;
            }
        }
        XmlDataType fDataType;
        bool fUseDataType;
    }
}
