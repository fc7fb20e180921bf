// Stand-in for an Entity Framework 4 store provider (SQL Server/Oracle on the toolkit's own hosts): lets Mono's
// System.Data.Entity run on a SQLite file. ADO.NET calls go to System.Data.SQLite; no toolkit behaviour is here.
using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Data.SQLite;

namespace VALDETEC.Toolkit.Stubs.SqliteEntity
{
    /// <summary>
    /// The provider registered under its own invariant name (System.Data.SQLite.EF4) in the program's
    /// &lt;system.data&gt;&lt;DbProviderFactories&gt;, and named by the SSDL's Provider.
    /// </summary>
    public sealed class SqliteEntityFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly SqliteEntityFactory Instance = new SqliteEntityFactory();

        private static Assembly fSchemaAssembly;

        static SqliteEntityFactory()
        {
            AppDomain.CurrentDomain.ResourceResolve += ResolveSchema;
            SQLiteFunction.RegisterFunction(typeof(StartsWithFunction));
            SQLiteFunction.RegisterFunction(typeof(CharIndexFunction));
        }

        private SqliteEntityFactory()
        {
        }

        /// <summary>
        /// Mono's System.Data.Entity has no embedded schema files (CSDL/SSDL/MSL XSDs, provider manifest XSD):
        /// they are taken from EntityFramework 6.4.4's assembly, which holds them under the same names.
        /// </summary>
        private static Assembly ResolveSchema(object sender, ResolveEventArgs args)
        {
            if (fSchemaAssembly == null)
                fSchemaAssembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EntityFramework.dll"));
            return fSchemaAssembly.GetManifestResourceInfo(args.Name) != null ? fSchemaAssembly : null;
        }

        public override DbConnection CreateConnection() => SQLiteFactory.Instance.CreateConnection();

        public override DbCommand CreateCommand() => SQLiteFactory.Instance.CreateCommand();

        public override DbParameter CreateParameter() => SQLiteFactory.Instance.CreateParameter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => SQLiteFactory.Instance.CreateConnectionStringBuilder();

        public override DbDataAdapter CreateDataAdapter() => SQLiteFactory.Instance.CreateDataAdapter();

        public override DbCommandBuilder CreateCommandBuilder() => SQLiteFactory.Instance.CreateCommandBuilder();

        public object GetService(Type serviceType) => serviceType == typeof(DbProviderServices) ? SqliteEntityServices.Instance : null;
    }
}
