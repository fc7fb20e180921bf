namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// EasySearch的检索方式
    /// </summary>
    public interface ISearch
    {
    }
}
