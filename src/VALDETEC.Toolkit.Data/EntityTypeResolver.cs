/*
 * Builds one process-wide map from table name to the types that serve it, by scanning every
 * *.EF.dll under an application path. Initialize fills the map for server use with pairs of
 * context type and entity type. InitializeClient fills it with client proxy types and a null first
 * item. Whichever runs first wins, and the lookups and type lists read the stored instance
 * directly, so one of the two must run before any of them. Every loaded type is also recorded,
 * together with a SimpleChangedData<> type closed over it.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.IO;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Sys;
using System.ServiceModel;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    public sealed class EntityTypeResolver
    {
        private static EntityTypeResolver fCurrent;

        private static readonly Type ClientObjectType = typeof(WcfClientObject);

        private static readonly Type SimpleType = typeof(SimpleChangedData<>);

        /// <summary>
        /// Table name mapped to a pair of context type (null on the client) and entity or client
        /// type.
        /// </summary>
        private readonly Dictionary<string, Tuple<Type, Type>> fDictionary;
        private readonly List<Type> fList;
        private readonly List<Type> fSimpleTypeList;

        private EntityTypeResolver()
        {
            fDictionary = new Dictionary<string, Tuple<Type, Type>>();
            fList = new List<Type>();
            fSimpleTypeList = new List<Type>();
        }

        #region Static Methods
        private static void InitialServerObject(Type[] allTypes, Dictionary<string, Tuple<Type, Type>> dictionary)
        {
            IEnumerable<Type> contextTypes = allTypes.Where(item => ObjectUtil.IsSubType(typeof(TkObjectContext), item));
            TkObjectContext context;
            string tableName;
            foreach (Type type in contextTypes)
            {
                // Each context is created only to read its EntityTypes and is disposed right
                // after.
                context = ObjectUtil.CreateObject(type).Convert<TkObjectContext>();
                using (context)
                {
                    foreach (Type item in context.EntityTypes)
                    {
                        tableName = TableNameAttribute.GetTableName(item, true);
                        // Dictionary.Add throws on a repeated key, so each table name must be
                        // unique across all scanned contexts.
                        dictionary.Add(tableName, new Tuple<Type, Type>(type, item));
                    }
                }
            }
        }

        private static void InitialClientObject(Type[] allTypes, Dictionary<string, Tuple<Type, Type>> dictionary)
        {
            foreach (Type type in allTypes)
            {
                if (!ObjectUtil.IsSubType(ClientObjectType, type))
                    continue;

                TableNameAttribute attribute = AttributeUtil.GetCustomAttribute<TableNameAttribute>(type);
                // Client types without TableNameAttribute are skipped and cannot be looked up by
                // table name.
                if (attribute != null)
                    dictionary.Add(attribute.Name, new Tuple<Type, Type>(null, type));
            }
        }
        #endregion

        #region Private Methods
        private void InternalInitialize(string appPath, Action<Type[], Dictionary<string, Tuple<Type, Type>>> initialAction)
        {
            // The search covers all subdirectories of appPath.
            var names = Directory.EnumerateFiles(appPath, "*.EF.dll", SearchOption.AllDirectories);
            var assemblies = FileUtil.LoadPathAssemblies(names);

            string fileName;
            Type[] allTypes;
            foreach (Assembly assembly in assemblies)
            {
                fileName = FileUtil.GetFileName(assembly);
                try
                {
                    // If GetTypes fails, the failure is logged against the file name when an error
                    // log exists, and that assembly is skipped so the rest still register.
                    allTypes = assembly.GetTypes();
                }
                catch (Exception ex)
                {
                    TkDebug.ThrowIfNoGlobalVariable();
                    if (AbstractGlobalVariable.Current.ErrorLog != null)
                        AbstractGlobalVariable.Current.ErrorLog.AddInvalidTypeInfo(fileName, ex);
                    continue;
                }

                foreach (Type item in allTypes)
                {
                    fList.Add(item);
                    // Every type, not only entity types, gets its closed SimpleChangedData<>
                    // counterpart here.
                    fSimpleTypeList.Add(SimpleType.MakeGenericType(item));
                }
                initialAction(allTypes, fDictionary);
            }
        }
        #endregion

        #region Public Methods
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void Initialize(string appPath)
        {
            // The Synchronized attribute locks both initializers on the type, and the resolver is
            // stored only after it is fully built. A second call, from either initializer,
            // therefore returns without rescanning.
            if (fCurrent != null)
                return;

            EntityTypeResolver resolver = new EntityTypeResolver();
            resolver.InternalInitialize(appPath, InitialServerObject);
            fCurrent = resolver;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void InitializeClient(string appPath)
        {
            if (fCurrent != null)
                return;

            EntityTypeResolver resolver = new EntityTypeResolver();
            resolver.InternalInitialize(appPath, InitialClientObject);
            fCurrent = resolver;
        }

        public static Tuple<Type, Type> GetTypes(string tableName)
        {
            Tuple<Type, Type> tuple;
            // Unknown table names yield null rather than throwing.
            if (fCurrent.fDictionary.TryGetValue(tableName, out tuple))
                return tuple;

            return null;
        }

        public static Type GetClientType(string tableName)
        {
            Tuple<Type, Type> tuple;
            // Returns only the second type of the pair: the entity type on the server, the client
            // type on the client.
            if (fCurrent.fDictionary.TryGetValue(tableName, out tuple))
                return tuple.Item2;

            return null;
        }

        public static IEnumerable<Type> AllTypes
        {
            get
            {
                return fCurrent.fList;
            }
        }

        public static IEnumerable<Type> AllSimpleChangedDataTypes
        {
            get
            {
                return fCurrent.fSimpleTypeList;
            }
        }
        #endregion
    }
}
