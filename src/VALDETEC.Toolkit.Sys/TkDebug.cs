/*
 * Guard helpers that throw instead of returning a status. The Assert family and the Throw methods
 * raise ToolkitException carrying an error object, while the argument checks raise the standard
 * ArgumentNullException or ArgumentException. Callers such as PlugInFactory.CreateInstance go on
 * past ThrowToolkitException on the understanding that it never returns normally.
 */
using System;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 工具包的断言
    /// </summary>
    public static class TkDebug
    {
        /// <summary>
        /// 条件不成立时抛出ToolkitException
        /// </summary>
        public static void Assert(bool condition, string message, object errorObject)
        {
            if (!condition)
                throw new ToolkitException(message, errorObject);
        }

        /// <summary>
        /// 参数为null时抛出ArgumentNullException
        /// </summary>
        public static void AssertArgumentNull(object argument, string argumentName, object errorObject)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
        }

        /// <summary>
        /// 参数为null或空串时抛出ArgumentException
        /// </summary>
        public static void AssertArgumentNullOrEmpty(string argument, string argumentName, object errorObject)
        {
            // An empty string fails just like null, e.g. "" throws, while a string of spaces
            // passes.
            if (string.IsNullOrEmpty(argument))
                throw new ArgumentException(string.Format(ObjectUtil.SysCulture, "参数{0}不能为空", argumentName), argumentName);
        }

        /// <summary>
        /// 参数条件不成立时抛出ArgumentException
        /// </summary>
        public static void AssertArgument(bool condition, string argumentName, string message, object errorObject)
        {
            if (!condition)
                throw new ArgumentException(message, argumentName);
        }

        /// <summary>
        /// 值为null时抛出ToolkitException
        /// </summary>
        public static void AssertNotNull(object value, string message, object errorObject)
        {
            // Raises ToolkitException, not ArgumentNullException, so use it for state checks
            // rather than parameter checks.
            Assert(value != null, message, errorObject);
        }

        /// <summary>
        /// 值为null或空串时抛出ToolkitException
        /// </summary>
        public static void AssertNotNullOrEmpty(string value, string message, object errorObject)
        {
            // A whitespace-only string passes, and only null or "" throw.
            Assert(!string.IsNullOrEmpty(value), message, errorObject);
        }

        /// <summary>
        /// 抛出ToolkitException
        /// </summary>
        public static void ThrowToolkitException(string message, object errorObject)
        {
            // Always throws, so this method never returns normally.
            throw new ToolkitException(message, errorObject);
        }

        /// <summary>
        /// 执行到不应执行的代码时抛出ToolkitException
        /// </summary>
        public static void ThrowImpossibleCode(object errorObject)
        {
            throw new ToolkitException("代码不应该执行到这里", errorObject);
        }

        /// <summary>
        /// 没有创建全局变量时抛出ToolkitException
        /// </summary>
        public static void ThrowIfNoGlobalVariable()
        {
            // Passes null as the error object because there is no instance to report.
            Assert(AbstractGlobalVariable.Current != null, "没有创建全局变量AbstractGlobalVariable", null);
        }
    }
}
