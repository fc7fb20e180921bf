namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 对一个子实体的引用
    /// </summary>
    public class ChildReference<T>
    {
        /// <summary>
        /// 引用的实体
        /// </summary>
        public T Value { get; set; }
    }
}
