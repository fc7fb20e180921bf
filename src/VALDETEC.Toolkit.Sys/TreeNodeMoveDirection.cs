namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 树节点移动的方向
    /// </summary>
    public enum TreeNodeMoveDirection
    {
        Up,
        Down
    }
}
