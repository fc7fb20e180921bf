/*
 * Marks an entity class with the name of its data source and resolves that name for a type. The
 * lookup either falls back to the type's full name when the attribute is missing, or, on request,
 * asserts that the attribute is present.
 */
using System;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data {
    /// <summary>
    /// 获取一个类的相应的数据源名。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class TableNameAttribute : Attribute {
        #region Fields

        private String fName;

        #endregion

        public TableNameAttribute(String name) {
            Name = name;
        }

        public String Name {
            get {
                return fName;
            }
            private set {
                fName = value;
            }
        }

        internal static String GetTableName(Type type) {
            // Missing attributes are not an error here; the type name is used instead.
            return GetTableName(type, false);
        }
        /// <summary>
        /// 获取TableName中特性中填写的名称。
        /// </summary>
        internal static String GetTableName(Type type, Boolean throwNoAttribute) {
            var attr = AttributeUtil.GetCustomAttribute<TableNameAttribute>(type);
            if(throwNoAttribute) {
                // The assertion message names the type that lacks the attribute.
                TkDebug.AssertNotNull(attr, String.Format(ObjectUtil.SysCulture, "类型{0}没有附着TableNameAttribute", type), null);
                return attr.Name;
            }

            // For example, a class Ns.Order without the attribute yields "Ns.Order", while
            // [TableName("ORDERS")] yields "ORDERS".
            return attr == null ? type.ToString() : attr.Name;
        }
    }
}
