/*
 * Code table downloaded over HTTP as DataSet XML. Fill requests BaseHost joined directly with
 * RemoteName, and when IsZiped is set it asks for gzip and decompresses the reply. It reads the
 * XML into a temporary DataSet. It then moves the first table into the selector's DataSet under
 * the registration name, replacing any table already there with that name.
 */
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using VALDETEC.Toolkit.Data;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 从Http服务器下载DataSet Xml的代码表
    /// </summary>
    public abstract class HttpCodeTable : CodeTable
    {
        /// <summary>
        /// 服务器的地址
        /// </summary>
        public string BaseHost { get; set; }

        /// <summary>
        /// 服务器上的代码表名
        /// </summary>
        public string RemoteName { get; set; }

        /// <summary>
        /// 是否以gzip压缩传输
        /// </summary>
        public bool IsZiped { get; set; }

        public override void Fill(SqlSelector selector, bool all)
        {
            DataSet remote = new DataSet();
            using (WebClient client = new WebClient())
            {
                if (IsZiped)
                    client.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip");
                Stream stream = new MemoryStream(client.DownloadData(BaseHost + RemoteName));
                // When IsZiped is set the downloaded bytes are always decompressed as gzip;
                // GZipStream throws if they are not gzip data.
                if (IsZiped)
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                using (stream)
                    remote.ReadXml(stream);
            }
            // Throws IndexOutOfRangeException if the XML held no table.
            DataTable table = remote.Tables[0];
            // A DataTable can belong to only one DataSet, so it must leave the temporary one
            // before it is added to the selector's.
            remote.Tables.Remove(table);
            table.TableName = Attribute.RegName;
            // An existing table with the same name is dropped first, so a repeated Fill replaces
            // it instead of throwing on the duplicate name.
            if (selector.DataSet.Tables.Contains(table.TableName))
                selector.DataSet.Tables.Remove(table.TableName);
            selector.DataSet.Tables.Add(table);
        }
    }
}
