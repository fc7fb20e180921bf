/*
 * EasySearch over a standard code table whose columns are CODE_VALUE and CODE_NAME. The table name
 * also serves as the registration name, and the search always reports itself as cached.
 */
using VALDETEC.Toolkit.Cache;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 标准代码表（CODE_VALUE, CODE_NAME）的EasySearch
    /// </summary>
    public abstract class CodeTableDbEasySearch : DbEasySearch
    {
        private EasySearchAttribute fAttribute;

        protected CodeTableDbEasySearch(string tableName)
            : base(tableName, "CODE_VALUE", "CODE_NAME")
        {
        }

        /// <summary>
        /// 注册名为表名的注册特性
        /// </summary>
        public override EasySearchAttribute Attribute
        {
            get
            {
                // Built from TableName on the first read and kept for later reads.
                if (fAttribute == null)
                    fAttribute = new EasySearchAttribute(TableName);
                return fAttribute;
            }
        }

        /// <summary>
        /// 总是缓存
        /// </summary>
        public override CacheDependencyAttribute DependencyAttribute
        {
            get
            {
                // The shared instance, so no new attribute is created on each read.
                return AlwaysCacheAttribute.Attribute;
            }
        }
    }
}
