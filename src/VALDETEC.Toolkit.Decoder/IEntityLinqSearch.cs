namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 在内存中对Linq查询结果集进行过滤的接口
    /// </summary>
    public interface IEntityLinqSearch
    {
        /// <summary>
        /// 比较对象是否符合需要的数据
        /// </summary>
        /// <param name="obj">数据对象</param>
        /// <param name="easySearch">包含了查询的控件集合</param>
        /// <param name="searchType">查询的类型</param>
        /// <param name="fieldValue">查询的值</param>
        bool Compare(object obj, BaseEntityEasySearch easySearch, SearchField searchType, string fieldValue);
    }
}
