using System;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 工具包抛出的异常
    /// </summary>
    [Serializable]
    public class ToolkitException : Exception
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">异常信息</param>
        /// <param name="errorObject">出错的对象</param>
        public ToolkitException(string message, object errorObject)
            : base(message)
        {
            ErrorObject = errorObject;
        }

        /// <summary>
        /// 出错的对象
        /// </summary>
        public object ErrorObject { get; private set; }
    }
}
