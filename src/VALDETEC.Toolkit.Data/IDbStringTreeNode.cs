namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 以字符串为标识的数据库树型节点
    /// </summary>
    public interface IDbStringTreeNode : IDbTreeNode<string>
    {
    }
}
