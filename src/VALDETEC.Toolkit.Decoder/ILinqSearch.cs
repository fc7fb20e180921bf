namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 以Linq检索的方式
    /// </summary>
    public interface ILinqSearch : ISearch
    {
    }
}
