namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 可用于创建明细对象的接口
    /// </summary>
    public interface IDetailRelationable
    {
        /// <summary>设置后台是通过何种创建器创建的</summary>
        /// <param name="tableName">表名</param>
        /// <param name="factory">创建器</param>
        void SetViewListCreator(string tableName, IViewListCreator factory);
    }
}
