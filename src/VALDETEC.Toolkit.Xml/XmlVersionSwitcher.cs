/*
 * Maps the version attribute of a configuration root to a registered ToolkitConfigXml type and
 * reads the root into a new instance of it through XmlUtil.ReadObject. Subclasses register
 * versions with Add before ReadXml is called.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Xml
{
    /// <summary>
    /// 按Xml根元素的version属性选择配置文件的类
    /// </summary>
    public abstract class XmlVersionSwitcher
    {
        private readonly Dictionary<string, Type> fVersions;
        private readonly bool fIgnoreUnknown;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ignoreUnknown">未知版本的文件是否被略过，否则抛出异常</param>
        protected XmlVersionSwitcher(bool ignoreUnknown)
        {
            fVersions = new Dictionary<string, Type>();
            fIgnoreUnknown = ignoreUnknown;
        }

        /// <summary>
        /// 根元素没有version属性时的版本
        /// </summary>
        public string DefaultVersion { get; set; }

        /// <summary>
        /// 注册版本对应的配置类
        /// </summary>
        public void Add(string version, Type type)
        {
            // A repeated version replaces the type registered earlier.
            fVersions[version] = type;
        }

        /// <summary>
        /// 按版本读取配置文件，未知版本被略过时返回null
        /// </summary>
        public ToolkitConfigXml ReadXml(XElement root, string fileName)
        {
            // The attribute wins over DefaultVersion; dictionary lookup is exact and
            // case-sensitive, so "3.0H" and "3.0h" differ.
            string version = (string)root.Attribute("version") ?? DefaultVersion;
            Type type;
            // With no attribute and no DefaultVersion, version is null and counts as unregistered.
            if (version == null || !fVersions.TryGetValue(version, out type))
            {
                // The assertion holds only when unknown versions are to be ignored, and then null
                // is returned.
                TkDebug.Assert(fIgnoreUnknown, string.Format(ObjectUtil.SysCulture, "文件{0}的版本{1}没有注册", fileName, version), this);
                return null;
            }
            return (ToolkitConfigXml)XmlUtil.ReadObject(ObjectUtil.CreateObject(type), root);
        }
    }
}
