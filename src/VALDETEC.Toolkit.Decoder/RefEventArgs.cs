using System;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 参照的参数
    /// </summary>
    public class RefEventArgs : EventArgs
    {
    }
}
