/*
 * Keeps and builds the plug-ins of one family, keyed by registration name. PlugInFactoryManager
 * fills it at start-up with code plug-ins and with the classes that handle each Xml element name.
 * The first call to Contains or CreateInstance then reads the Xml files once and stores an
 * instance per configured item under its RegName. CreateInstance prefers a stored instance, which
 * every caller shares, and otherwise creates the registered code plug-in type. A subclass enables
 * Xml loading by declaring a public static XML_PATH field, and can override CreateSwitcher to read
 * versioned files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Xml;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 插件工厂：保存代码插件和Xml插件，按注册名创建插件
    /// </summary>
    public abstract class PlugInFactory
    {
        /// <summary>
        /// Code plug-ins by RegName. The manager fills this while it is being constructed, and it
        /// is read without locking afterwards.
        /// </summary>
        private readonly Dictionary<string, RegItem> fCodePlugIns;
        /// <summary>
        /// Instances built from Xml or added by subclasses, keyed by RegName. Every access locks on
        /// this dictionary.
        /// </summary>
        private readonly Dictionary<string, object> fInstances;
        /// <summary>
        /// Maps an Xml element's local name to the plug-in class that takes that element's config
        /// object. Its lock also guards the one-time Xml load.
        /// </summary>
        private readonly Dictionary<string, Type> fXmlClasses;
        /// <summary>
        /// Set before reading starts, so if ReadXmlFiles throws, later calls do not try again.
        /// </summary>
        private bool fXmlLoaded;

        protected PlugInFactory(string regName, string description)
        {
            RegName = regName;
            Description = description;
            fCodePlugIns = new Dictionary<string, RegItem>();
            fInstances = new Dictionary<string, object>();
            fXmlClasses = new Dictionary<string, Type>();
        }

        /// <summary>
        /// 注册名
        /// </summary>
        public string RegName { get; private set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 读取Xml插件的版本选择器，没有时直接按元素名读取配置项
        /// </summary>
        protected virtual XmlVersionSwitcher CreateSwitcher()
        {
            return null;
        }

        internal void AddCodePlugIn(RegItem item)
        {
            // A later item with the same RegName overwrites the earlier one. The cast requires the
            // plug-in's registration attribute to derive from BasePlugInAttribute.
            fCodePlugIns[((BasePlugInAttribute)item.Attribute).RegName] = item;
        }

        internal void AddXmlClass(string name, Type type)
        {
            fXmlClasses[name] = type;
        }

        /// <summary>
        /// 是否有注册名为regName的插件
        /// </summary>
        public bool Contains(string regName)
        {
            // Loads Xml first so that configured instances count, and then also checks the code
            // plug-ins.
            LoadXml();
            lock (fInstances)
                return fInstances.ContainsKey(regName) || fCodePlugIns.ContainsKey(regName);
        }

        /// <summary>
        /// 创建注册名为regName的插件：先取保存的实例，再创建代码插件
        /// </summary>
        public virtual T CreateInstance<T>(string regName) where T : class
        {
            // A stored Xml instance wins over a code plug-in registered under the same RegName.
            LoadXml();
            object instance;
            lock (fInstances)
                if (fInstances.TryGetValue(regName, out instance))
                    return instance.Convert<T>();
            RegItem item;
            // An unknown name throws ToolkitException naming both this factory and the requested
            // name.
            if (!fCodePlugIns.TryGetValue(regName, out item))
                TkDebug.ThrowToolkitException(string.Format(ObjectUtil.SysCulture,
                    "插件工厂{0}中没有注册名为{1}的插件", RegName, regName), this);
            // The created object is not stored in fInstances, so this path does not share it
            // between callers.
            return ObjectUtil.CreateObject(item.ObjType).Convert<T>();
        }

        /// <summary>
        /// 保存插件实例
        /// </summary>
        protected void AddInstance(BasePlugInAttribute attribute, object instance)
        {
            // Replaces any instance already stored under the same RegName. Among duplicate Xml
            // items, the one read last stays, and files are read in ordinal name order.
            lock (fInstances)
                fInstances[attribute.RegName] = instance;
        }

        // 第一次使用时读取Xml插件，多个线程同时使用时只读取一次
        private void LoadXml()
        {
            // The flag is tested inside the lock, so a second thread waits here until the first
            // has finished reading instead of reading again.
            lock (fXmlClasses)
                if (!fXmlLoaded)
                {
                    fXmlLoaded = true;
                    ReadXmlFiles();
                }
        }

        // 读取配置目录下XML_PATH子目录中的所有Xml插件
        private void ReadXmlFiles()
        {
            // Public and Static without FlattenHierarchy find XML_PATH only when it is declared on
            // the concrete factory class itself. When the field is missing or no global variable
            // exists, the factory has no Xml plug-ins, and because the flag is already set, the
            // read is not repeated later.
            FieldInfo pathField = GetType().GetField("XML_PATH", BindingFlags.Public | BindingFlags.Static);
            if (pathField == null || AbstractGlobalVariable.Current == null)
                return;
            // XML_PATH is relative to ConfigPath, e.g. ConfigPath "Config" and XML_PATH "Report"
            // give "Config/Report" (with the platform's separator).
            string path = Path.Combine(AbstractGlobalVariable.Current.ConfigPath, (string)pathField.GetValue(null));
            if (!Directory.Exists(path))
                return;
            XmlVersionSwitcher switcher = CreateSwitcher();
            // Ordinal sorting keeps the load order, and therefore which duplicate survives, the
            // same on every platform.
            foreach (string fileName in Directory.GetFiles(path, "*.xml").OrderBy(name => name, StringComparer.Ordinal))
            {
                XElement root = XDocument.Load(fileName).Root;
                // Without a switcher, every child element of the root becomes one plug-in, chosen
                // by its local name.
                if (switcher == null)
                {
                    foreach (XElement element in root.Elements())
                    {
                        Type type = GetXmlClass(element.Name.LocalName, fileName);
                        // The plug-in class must have exactly one single-parameter constructor,
                        // otherwise Single throws. That parameter's type is the config object that
                        // XmlUtil.ReadObject fills from the element.
                        Type configType = type.GetConstructors().Single(ctor => ctor.GetParameters().Length == 1)
                            .GetParameters()[0].ParameterType;
                        AddXmlInstance(type, XmlUtil.ReadObject(ObjectUtil.CreateObject(configType), element));
                    }
                }
                else
                {
                    // A null result from the switcher skips this file.
                    ToolkitConfigXml config = switcher.ReadXml(root, fileName);
                    if (config == null)
                        continue;
                    // Each property marked with ObjectXmlElement is read as a collection of config
                    // items, and its element name selects the plug-in class. Unmarked properties
                    // are ignored.
                    foreach (PropertyInfo property in config.GetType().GetProperties())
                    {
                        ObjectXmlElementAttribute attribute = AttributeUtil.GetCustomAttribute<ObjectXmlElementAttribute>(property);
                        if (attribute == null)
                            continue;
                        Type type = GetXmlClass(attribute.LocalName, fileName);
                        foreach (object item in (System.Collections.IEnumerable)property.GetValue(config, null))
                            AddXmlInstance(type, item);
                    }
                }
            }
        }

        private Type GetXmlClass(string name, string fileName)
        {
            Type type;
            // An element with no registered class stops the whole load with a ToolkitException
            // naming the file and the element.
            if (!fXmlClasses.TryGetValue(name, out type))
                TkDebug.ThrowToolkitException(string.Format(ObjectUtil.SysCulture,
                    "文件{0}中的元素{1}在插件工厂{2}中没有对应的Xml插件类", fileName, name, RegName), this);
            return type;
        }

        private void AddXmlInstance(Type type, object config)
        {
            // Activator selects the constructor taking the config object. The new plug-in must
            // expose a public Attribute property holding a BasePlugInAttribute, and that
            // attribute's RegName becomes the key.
            object instance = Activator.CreateInstance(type, config);
            object attribute = type.GetProperty("Attribute").GetValue(instance, null);
            AddInstance(attribute.Convert<BasePlugInAttribute>(), instance);
        }
    }
}
