namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 实体对象
    /// </summary>
    public interface IEntityKey<TKey>
    {
        /// <summary>
        /// 标识
        /// </summary>
        TKey Id
        {
            get;
            // Writable as well as readable, so implementers must accept a new key.
            set;
        }
    }
}
