using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Data;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 代码表的基类
    /// </summary>
    public abstract class CodeTable
    {
        /// <summary>
        /// 代码表的注册特性
        /// </summary>
        public abstract CodeTableAttribute Attribute { get; }

        /// <summary>
        /// 缓存依赖
        /// </summary>
        public abstract CacheDependencyAttribute DependencyAttribute { get; }

        /// <summary>
        /// 把代码表（列CODE_VALUE和CODE_NAME）以注册名为表名填入selector的DataSet
        /// </summary>
        /// <param name="selector">数据的选择器</param>
        /// <param name="all">是否包括所有代码，否则只有有效的代码</param>
        public abstract void Fill(SqlSelector selector, bool all);
    }
}
