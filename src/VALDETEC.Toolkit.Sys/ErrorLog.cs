/*
 * Reports types that failed to load as Trace errors, formatted with ObjectUtil.SysCulture,
 * including the exception's full text.
 */
using System;
using System.Diagnostics;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 错误日志
    /// </summary>
    public class ErrorLog
    {
        /// <summary>
        /// 记录无法加载类型的文件
        /// </summary>
        public void AddInvalidTypeInfo(string fileName, Exception ex)
        {
            Trace.TraceError(string.Format(ObjectUtil.SysCulture, "文件{0}中的类型无法加载：{1}", fileName, ex));
        }
    }
}
