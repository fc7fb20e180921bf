namespace VALDETEC.Toolkit.Cache
{
    /// <summary>
    /// 缓存的创建者
    /// </summary>
    public interface ICacheCreator
    {
    }
}
