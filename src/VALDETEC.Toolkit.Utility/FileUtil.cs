/*
 * Loads assemblies from a sequence of file paths and gives an assembly's file name without its
 * folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// 文件的工具类
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 加载文件中的程序集
        /// </summary>
        public static IEnumerable<Assembly> LoadPathAssemblies(IEnumerable<string> fileNames)
        {
            // Lazy: each file is loaded by Assembly.LoadFrom only when the caller enumerates to
            // it, so a bad path throws during enumeration.
            foreach (string fileName in fileNames)
                yield return Assembly.LoadFrom(fileName);
        }

        /// <summary>
        /// 取得程序集的文件名
        /// </summary>
        public static string GetFileName(Assembly assembly)
        {
            return Path.GetFileName(assembly.Location);
        }
    }
}
