namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 以整数为标识的数据库树型节点
    /// </summary>
    public interface IDbIntTreeNode : IDbTreeNode<int>
    {
    }
}
