using System.Xaml;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 执行非精确查询的接口
    /// </summary>
    public interface IEntitySearch
    {
        /// <summary>
        /// 获取查询参数的生成器
        /// </summary>
        /// <param name="easySearch">包含了查询的控件集合</param>
        /// <param name="searchType">查询的类型</param>
        /// <param name="fieldName">查询的字段</param>
        /// <param name="fieldValue">查询的值</param>
        VALDETEC.Toolkit.Data.IParamBuilder Search(BaseEntityEasySearch easySearch, SearchField searchType, VALDETEC.Toolkit.Data.IFieldInfo fieldName, string fieldValue);
    }
}
