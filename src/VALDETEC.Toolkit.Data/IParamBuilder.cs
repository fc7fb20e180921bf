namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 查询条件的生成器
    /// </summary>
    public interface IParamBuilder
    {
        /// <summary>
        /// 条件的SQL
        /// </summary>
        string Sql { get; }

        /// <summary>
        /// 条件的参数
        /// </summary>
        DbParameterList Parameters { get; }
    }
}
