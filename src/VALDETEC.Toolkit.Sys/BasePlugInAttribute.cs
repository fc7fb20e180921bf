/*
 * Base for the attributes that give a plug-in class its registration name and descriptive
 * metadata. PlugInFactory keys both code plug-ins and Xml-built instances by RegName, so the name
 * must be unique within one factory.
 */
using System;
using VALDETEC.Toolkit.ConfigXml;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 插件注册特性的基类
    /// </summary>
    public abstract class BasePlugInAttribute : Attribute
    {
        protected BasePlugInAttribute(string regName)
        {
            RegName = regName;
        }

        /// <summary>
        /// 由Xml配置项创建，复制配置项的注册信息
        /// </summary>
        protected BasePlugInAttribute(BasePlugInConfigItem item)
            : this(item.RegName)
        {
            // The chained constructor has already set RegName from the same item, and only the
            // descriptive fields are copied here.
            Author = item.Author;
            CreateDate = item.CreateDate;
            Description = item.Description;
        }

        /// <summary>
        /// 注册名
        /// </summary>
        public string RegName { get; private set; }

        /// <summary>
        /// 作者
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string CreateDate { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }
    }
}
