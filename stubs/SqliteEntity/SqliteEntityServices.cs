// Stand-in for an Entity Framework 4 store provider: the provider services of System.Data.SQLite.Linq 1.0.115.5,
// whose manifest is built here because its constructor calls a ParseConnectionString overload that
// System.Data.SQLite 2.0.4 lacks. Reflection on the Linq assembly's non-public members: keep both versions pinned.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.SQLite;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace VALDETEC.Toolkit.Stubs.SqliteEntity
{
    internal sealed class SqliteEntityServices : DbProviderServices
    {
        private const BindingFlags NonPublic = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        private static readonly Assembly LinqAssembly = Assembly.Load("System.Data.SQLite.Linq, Version=1.0.115.5, Culture=neutral, PublicKeyToken=db937bc2d44ff139");

        public static readonly SqliteEntityServices Instance = new SqliteEntityServices();

        private readonly DbProviderServices fLinqServices = (DbProviderServices)LinqAssembly
            .GetType("System.Data.SQLite.Linq.SQLiteProviderServices").GetField("Instance", NonPublic).GetValue(null);

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree commandTree) =>
            fLinqServices.CreateCommandDefinition(manifest, commandTree);

        protected override string GetDbProviderManifestToken(DbConnection connection) =>
            fLinqServices.GetProviderManifestToken(connection);

        /// <summary>
        /// What SQLiteProviderManifest's constructor does: the base on its manifest XML, then its options from the token.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            Type type = LinqAssembly.GetType("System.Data.SQLite.Linq.SQLiteProviderManifest");
            object manifest = FormatterServices.GetUninitializedObject(type);
            var xml = (XmlReader)type.GetMethod("GetProviderManifest", NonPublic).Invoke(null, null);
            typeof(DbXmlEnabledProviderManifest).GetConstructor(NonPublic, null, new[] { typeof(XmlReader) }, null).Invoke(manifest, new object[] { xml });
            SortedList<string, string> options = SQLiteConnection.ParseConnectionString(null, manifestToken, false, true, false);
            type.GetMethod("SetFromOptions", NonPublic).Invoke(manifest, new object[] { options });
            return (DbProviderManifest)manifest;
        }
    }
}
