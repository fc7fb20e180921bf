/*
 * Compiles a small assembly of two entity classes into a temporary folder once per process, runs
 * the client-side resolver scan over that folder, and checks which types and changed-data types it
 * registers. SampleEntityFolder holds this one-time setup behind a Lazy, so every reader of Types
 * shares the single InitializeClient call and its result.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using VALDETEC.Toolkit.Data;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// A folder holding bin/Sample.EF.dll (compiled here) and a copy of it not named *.EF.dll.
    /// EntityTypeResolver is process-wide: the client registry is initialised on this folder once.
    /// </summary>
    internal static class SampleEntityFolder
    {
        private const string Source = @"namespace Sample
{
    [System.Runtime.Serialization.DataContract]
    public class OrderLine
    {
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
    }

    [VALDETEC.Toolkit.Data.TableName(""SA_ORDER"")]
    public class Order
    {
    }
}";

        private static readonly Lazy<Type[]> fTypes = new Lazy<Type[]>(Initialize);

        /// <summary>
        /// EntityTypeResolver.AllTypes after the scan.
        /// </summary>
        public static Type[] Types => fTypes.Value;

        private static Type[] Initialize()
        {
            // A new GUID-named folder each run, so no leftover folder from an earlier run can make
            // the File.Copy below fail on an existing destination.
            string root = Path.Combine(Path.GetTempPath(), "tk-ef-" + Guid.NewGuid().ToString("N"));
            string fileName = Path.Combine(root, "bin", "Sample.EF.dll");
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            var parameters = new CompilerParameters(new[] { "System.Runtime.Serialization.dll", typeof(TableNameAttribute).Assembly.Location }, fileName);
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, Source);
            // Fails the setup with each compiler error on its own line instead of going on to scan
            // a folder without the assembly.
            Assert.False(results.Errors.HasErrors, string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>()));
            // The copy carries the same types under a name not ending in .EF.dll; the two-name
            // assertion in the test shows it adds no second set.
            File.Copy(fileName, Path.Combine(root, "Sample.dll"));

            EntityTypeResolver.InitializeClient(root);
            return EntityTypeResolver.AllTypes.ToArray();
        }
    }

    public class EntityTypeResolverTests
    {
        [Fact]
        public void InitializeClient_RegistersTheTypesOfEveryEfAssemblyUnderTheFolder_WithTheirChangedDataTypes()
        {
            Type[] types = SampleEntityFolder.Types;

            Assert.Equal(new[] { "Sample.Order", "Sample.OrderLine" }, types.Select(type => type.FullName).OrderBy(name => name));
            // One SimpleChangedData<T> for each registered type, in the same order as AllTypes.
            Assert.Equal(types.Select(type => typeof(SimpleChangedData<>).MakeGenericType(type)), EntityTypeResolver.AllSimpleChangedDataTypes);
            // only WcfClientObject classes become client entities, whatever their table name
            Assert.Null(EntityTypeResolver.GetClientType("SA_ORDER"));
        }
    }
}
