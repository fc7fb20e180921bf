namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 缓存的数据
    /// </summary>
    public interface IDataCache<T>
    {
        /// <summary>
        /// 缓存数据的数量
        /// </summary>
        int Count
        {
            // Number of items held in the cache; Clear empties it.
            get;
        }

        /// <summary>
        /// 判断数据是否在缓存中
        /// </summary>
        bool Contains(int dataIndex);

        /// <summary>
        /// 获取指定的数据
        /// </summary>
        T GetData(int dataIndex);

        /// <summary>
        /// 清空缓存
        /// </summary>
        void Clear();
    }
}
