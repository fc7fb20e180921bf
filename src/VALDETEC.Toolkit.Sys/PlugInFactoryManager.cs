/*
 * Scans the toolkit assembly and every loaded assembly that references it, then creates each
 * concrete PlugInFactory and TypeRegister subclass once, keyed by its RegName. For each one, the
 * CodePlugIn attributes on its class select the plug-in types. Factories also receive their Xml
 * element classes, and each register is told when its items are complete. Only assemblies already
 * loaded when the manager is constructed are scanned. Name lookups throw ToolkitException for
 * unknown names, and the static helpers go through AbstractGlobalVariable.Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 插件工厂的管理器：找到已加载程序集中所有的插件工厂和类型注册器，并注册它们的插件
    /// </summary>
    public class PlugInFactoryManager
    {
        /// <summary>
        /// Factories by RegName. A second factory with the same RegName replaces the first.
        /// </summary>
        private readonly Dictionary<string, PlugInFactory> fFactories;
        private readonly Dictionary<string, TypeRegister> fRegisters;

        internal PlugInFactoryManager()
        {
            fFactories = new Dictionary<string, PlugInFactory>();
            fRegisters = new Dictionary<string, TypeRegister>();
            // The types are collected once and shared by every factory's and register's search.
            Type[] types = GetToolkitTypes();
            foreach (Type type in types.Where(type => type.IsClass && !type.IsAbstract))
            {
                if (type.IsSubclassOf(typeof(PlugInFactory)))
                {
                    PlugInFactory factory = (PlugInFactory)ObjectUtil.CreateObject(type);
                    fFactories[factory.RegName] = factory;
                    foreach (RegItem item in GetCodePlugIns(type, types))
                        factory.AddCodePlugIn(item);
                    foreach (Type xmlClass in GetXmlClasses(type, types))
                        factory.AddXmlClass(AttributeUtil.GetCustomAttribute<XmlBaseClassAttribute>(xmlClass).Name, xmlClass);
                }
                else if (type.IsSubclassOf(typeof(TypeRegister)))
                {
                    TypeRegister register = (TypeRegister)ObjectUtil.CreateObject(type);
                    fRegisters[register.RegName] = register;
                    foreach (RegItem item in GetCodePlugIns(type, types))
                        register.Add(item);
                    // Loaded runs as soon as this register's own items are added, while types
                    // later in the scan have not yet been processed.
                    register.Loaded();
                }
            }
        }

        // 本程序集及引用了本程序集的已加载程序集中的所有类型
        private static Type[] GetToolkitTypes()
        {
            Assembly toolkit = typeof(PlugInFactoryManager).Assembly;
            string toolkitName = toolkit.GetName().Name;
            // Besides the toolkit itself, only non-dynamic assemblies that list the toolkit among
            // their direct references are scanned.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(assembly => assembly == toolkit
                || (!assembly.IsDynamic && assembly.GetReferencedAssemblies().Any(name => name.Name == toolkitName)));
            List<Type> result = new List<Type>();
            foreach (Assembly assembly in assemblies)
            {
                try
                {
                    result.AddRange(assembly.GetTypes());
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // When some types fail to load, the ones that did load are kept and the null
                    // entries for the failing ones are dropped.
                    result.AddRange(ex.Types.Where(type => type != null));
                }
            }
            return result.ToArray();
        }

        // 类型的字段或基类所在的程序集不存在时（如没有WPF的平台），类型无法加载，不能作为插件
        private static bool IsPlugIn(Type baseClass, Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && ObjectUtil.IsSubType(baseClass, type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        private static IEnumerable<RegItem> GetCodePlugIns(Type factoryType, Type[] types)
        {
            // Only CodePlugIn attributes declared directly on the factory or register class count.
            // Each one yields every concrete subclass of its BaseClass that carries its
            // AttributeType, and a type matching two declarations yields two items.
            foreach (CodePlugInAttribute codePlugIn in factoryType.GetCustomAttributes(typeof(CodePlugInAttribute), false))
                foreach (Type type in types.Where(type => IsPlugIn(codePlugIn.BaseClass, type)))
                {
                    // A class with the right base but without the registration attribute is
                    // skipped.
                    Attribute attribute = Attribute.GetCustomAttribute(type, codePlugIn.AttributeType, false);
                    if (attribute != null)
                        yield return new RegItem(attribute, type);
                }
        }

        // 带有XmlBaseClass特性，并且是代码插件基类或XmlPlugInBaseClass子类的类
        private static IEnumerable<Type> GetXmlClasses(Type factoryType, Type[] types)
        {
            // The candidate bases are every CodePlugIn BaseClass plus the XmlPlugInBaseClass base
            // when declared. For example, CodePlugIn(..., typeof(A)) together with
            // XmlPlugInBaseClass(typeof(B)) accepts XmlBaseClass-marked subclasses of A or of B.
            List<Type> baseClasses = factoryType.GetCustomAttributes(typeof(CodePlugInAttribute), false)
                .Cast<CodePlugInAttribute>().Select(attribute => attribute.BaseClass).ToList();
            XmlPlugInBaseClassAttribute xmlBase = AttributeUtil.GetCustomAttribute<XmlPlugInBaseClassAttribute>(factoryType);
            if (xmlBase != null)
                baseClasses.Add(xmlBase.BaseClass);
            // The query is lazy and is evaluated while the constructor iterates it.
            return types.Where(type => AttributeUtil.GetCustomAttribute<XmlBaseClassAttribute>(type) != null
                && baseClasses.Any(baseClass => IsPlugIn(baseClass, type)));
        }

        /// <summary>
        /// 取得注册名为factoryName的插件工厂
        /// </summary>
        public T GetPlugInFactory<T>(string factoryName) where T : PlugInFactory
        {
            PlugInFactory factory;
            // An unknown factory name throws ToolkitException.
            if (!fFactories.TryGetValue(factoryName, out factory))
                TkDebug.ThrowToolkitException(string.Format(ObjectUtil.SysCulture, "没有注册名为{0}的插件工厂", factoryName), this);
            return factory.Convert<T>();
        }

        /// <summary>
        /// 取得注册名为regName的类型注册器
        /// </summary>
        public TypeRegister GetTypeRegister(string regName)
        {
            TypeRegister register;
            if (!fRegisters.TryGetValue(regName, out register))
                TkDebug.ThrowToolkitException(string.Format(ObjectUtil.SysCulture, "没有注册名为{0}的类型注册器", regName), this);
            return register;
        }

        /// <summary>
        /// 取得当前全局变量中注册名为factoryName的插件工厂
        /// </summary>
        public static PlugInFactory GetPlugInFactory(string factoryName)
        {
            return GetFactory<PlugInFactory>(factoryName);
        }

        /// <summary>
        /// 取得当前全局变量中注册名为factoryName的插件工厂
        /// </summary>
        public static T GetFactory<T>(string factoryName) where T : PlugInFactory
        {
            // Throws ToolkitException when no global variable has been created yet.
            TkDebug.ThrowIfNoGlobalVariable();
            return AbstractGlobalVariable.Current.InternalPlugInFactoryManager.GetPlugInFactory<T>(factoryName);
        }

        /// <summary>
        /// 用当前全局变量中的插件工厂factoryName创建插件regName
        /// </summary>
        public static T CreateInstance<T>(string factoryName, string regName) where T : class
        {
            // Each call resolves the factory by name again, then follows its CreateInstance: a
            // stored instance first, otherwise a code plug-in.
            return GetPlugInFactory(factoryName).CreateInstance<T>(regName);
        }
    }
}
