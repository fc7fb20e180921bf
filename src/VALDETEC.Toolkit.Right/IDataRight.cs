namespace VALDETEC.Toolkit.Right
{
    /// <summary>
    /// 数据权限
    /// </summary>
    public interface IDataRight
    {
    }
}
