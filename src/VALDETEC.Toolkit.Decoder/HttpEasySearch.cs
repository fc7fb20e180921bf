/*
 * EasySearch whose data comes from an HTTP server. The remote name is fixed at construction, and
 * the base host, gzip flag and LINQ search method are set afterwards.
 */
namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 通过Http取得数据的EasySearch
    /// </summary>
    public abstract class HttpEasySearch : EasySearch
    {
        protected HttpEasySearch(string remoteName)
        {
            RemoteName = remoteName;
        }

        public string RemoteName { get; private set; }

        public string BaseHost { get; set; }

        public bool IsZiped { get; set; }

        /// <summary>
        /// Linq检索方式
        /// </summary>
        public ILinqSearch LinqSearch { get; set; }
    }
}
