using System;
using System.IO;
using VALDETEC.Toolkit.Sys;
using Xunit;

// AbstractGlobalVariable.Current and the caches are process-wide: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// The program's global variable, on a new temporary configuration folder.
    /// </summary>
    internal sealed class TestGlobalVariable : AbstractGlobalVariable
    {
        private TestGlobalVariable(string configPath)
            : base(configPath)
        {
        }

        /// <summary>
        /// Writes each (relative path, text) pair into a new configuration folder, then creates the global variable on it.
        /// </summary>
        public static TestGlobalVariable Create(params string[] pathsAndTexts)
        {
            // Each call gets a new folder, so files written for one test never mix with another's.
            string path = Path.Combine(Path.GetTempPath(), "tk-config-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            // Arguments come in pairs of relative path and text; an odd count throws
            // IndexOutOfRangeException on the last path.
            for (int i = 0; i < pathsAndTexts.Length; i += 2)
            {
                string fileName = Path.Combine(path, pathsAndTexts[i]);
                // A relative path may name subfolders, such as "EasySearch/db.xml", which are
                // created first.
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                File.WriteAllText(fileName, pathsAndTexts[i + 1]);
            }
            return new TestGlobalVariable(path);
        }
    }
}
