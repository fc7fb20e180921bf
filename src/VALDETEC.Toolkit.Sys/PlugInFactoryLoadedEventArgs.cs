using System;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 插件注册完成的事件参数
    /// </summary>
    public class PlugInFactoryLoadedEventArgs : EventArgs
    {
    }
}
