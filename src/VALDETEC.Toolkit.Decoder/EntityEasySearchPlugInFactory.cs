/*
 * Plugin factory for entity easy-search objects, registered under "EntityEasySearch" with XML
 * plugins based on XmlEnumEntityEasySearch and code plugins marked with EntityEasySearchAttribute.
 * CreateInstance first returns plugins registered in this factory. If the name is not registered,
 * it checks the "CodeTable" factory. When that factory knows the name, it builds a
 * CodeTableEntityEasySearch wrapper and stores it with AddInstance. A name found in neither
 * factory raises a toolkit exception.
 */
using System;
using System.Security.Principal;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Right;
using System.Linq;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 实体类的EasySearch插件工厂
    /// </summary>
    [XmlPlugInBaseClass(typeof(XmlEnumEntityEasySearch))]
    [CodePlugIn("EasySearch", typeof(EntityEasySearchAttribute), typeof(BaseEntityEasySearch))]
    public class EntityEasySearchPlugInFactory : PlugInFactory
    {
        /// <summary>
        /// 实体类的EasySearch名称
        /// </summary>
        public const string REG_NAME = "EntityEasySearch";
        /// <summary>
        /// Xml路径
        /// </summary>
        public const string XML_PATH = "EntitySearch";

        internal const string DESCRIPTION = "实体类的EasySearch插件工厂";

        /// <summary>
        /// 构造函数
        /// </summary>
        public EntityEasySearchPlugInFactory()
            : base(REG_NAME, DESCRIPTION)
        { 
        }

        /// <summary>
        /// 创建EntityEasySearch插件的工厂
        /// </summary>
        /// <typeparam name="T">EntityEasySearch子类</typeparam>
        /// <param name="regName">插件注册名</param>
        /// <returns>插件实例</returns>
        public override T CreateInstance<T>(String regName)
        {
            TkDebug.AssertArgumentNullOrEmpty(regName, "regName", this);
            // Rejects any requested type T that is not BaseEntityEasySearch or derived from it,
            // before any lookup takes place.
            TkDebug.Assert(ObjectUtil.IsSubType(typeof(BaseEntityEasySearch), typeof(T)), String.Format(ObjectUtil.SysCulture, "类型{0}不是BaseEntityEasySearch类型，请核对", typeof(T)), this);
            // Names registered directly in this factory take priority over code tables with the
            // same name.
            if (Contains(regName))
            {
                return base.CreateInstance<T>(regName);
            }

            // The fallback reaches the global plugin factory manager, so the global variable must
            // already be set up.
            TkDebug.ThrowIfNoGlobalVariable();
            PlugInFactory factory = PlugInFactoryManager.GetPlugInFactory("CodeTable");
            if (factory.Contains(regName))
            {
                // The code-table registration name is reused as this search's name, so the wrapper
                // answers to the same key.
                CodeTableEntityEasySearch search = new CodeTableEntityEasySearch(regName);
                if (search != null)
                {
                    // The wrapper is stored under its own attribute, so it is kept by this factory
                    // together with the instances registered here.
                    AddInstance(search.Attribute, search);
                    // The "as" cast returns null when T is a BaseEntityEasySearch subtype that
                    // CodeTableEntityEasySearch cannot be cast to.
                    return search as T;
                }
            }
            // The message names both places that were searched, to help track down a wrong
            // registration name.
            TkDebug.ThrowToolkitException(String.Format(ObjectUtil.SysCulture, "注册名{0}不在EntityEasySearchPlugInFactory中也不在CodeTableRegCategory", regName), this);
            return null;
        }
    }
}
