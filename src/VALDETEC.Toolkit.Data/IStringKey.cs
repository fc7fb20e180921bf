namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 以字符串为标识的实体
    /// </summary>
    public interface IStringKey : IEntityKey<string>
    {
    }
}
