namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 以整数为标识的实体
    /// </summary>
    public interface IIntKey : IEntityKey<int>
    {
    }
}
