using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Right;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 数据库和Http EasySearch的基类，保存检索的配置
    /// </summary>
    public abstract class EasySearch
    {
        /// <summary>
        /// 默认的检索数量
        /// </summary>
        public const int DefaultTopCount = 20;

        /// <summary>
        /// Each search starts with a limit of 20 results, which can be changed through TopCount
        /// afterwards.
        /// </summary>
        protected EasySearch()
        {
            TopCount = DefaultTopCount;
        }

        /// <summary>
        /// 检索数量
        /// </summary>
        public int TopCount { get; set; }

        /// <summary>
        /// 输出的字段
        /// </summary>
        public string OutputFields { get; set; }

        /// <summary>
        /// 有效标志字段
        /// </summary>
        public string ActiveField { get; set; }

        /// <summary>
        /// 树的创建者
        /// </summary>
        public object TreeCreator { get; set; }

        /// <summary>
        /// 数据权限的配置
        /// </summary>
        public DataRightConfigItem DataRightConfig { get; set; }

        /// <summary>
        /// EasySearch的注册特性
        /// </summary>
        public abstract EasySearchAttribute Attribute { get; }

        /// <summary>
        /// 缓存依赖
        /// </summary>
        public abstract CacheDependencyAttribute DependencyAttribute { get; }

        /// <summary>
        /// 数据权限
        /// </summary>
        protected abstract IDataRight DataRight { get; }

        /// <summary>
        /// 用户信息
        /// </summary>
        protected abstract UserInfo Info { get; }
    }
}
