using System;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// Easy Search实体的特性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
    public class EasySearchEntityAttribute:Attribute
    {
        /// <summary>
        /// 用NameField的字段名初始化EasySearch实体的特性。
        /// </summary>
        /// <param name="nameField">Name的字段名。</param>
        public EasySearchEntityAttribute(string nameField)
        {
            NameField = nameField;
        }
        /// <summary>
        /// 获取或设置Id的字段名。
        /// </summary>
        public string IdField
        {
            get;set;
        }
        /// <summary>
        /// 获取NameField的字段名。
        /// </summary>
        public string NameField
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取或设置PY的字段名。
        /// </summary>
        public string PyField
        {
            get;set;
        }
    }
    /// <summary>
    /// 表示编码表实体类型的Easy Search的特性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class CodeTableEntityEasySearchAttribute : EasySearchEntityAttribute
    {
        /// <summary>
        /// 初始化 CodeTableEntityEasySearchAttribute 类的新实例。
        /// </summary>
        public CodeTableEntityEasySearchAttribute()
            : base("Name")
        {
            // Code-table entities use fixed column names. Inherited=true applies this attribute to
            // subclasses too.
            IdField = "Value";
            PyField = "Py";
        }
    }
}
