namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 简单缓存的创建者
    /// </summary>
    public class SimpleCacheCreator : ICacheCreator
    {
    }
}
