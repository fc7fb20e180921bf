// Stand-in for the VALDETEC toolkit's code-table server (not in this repository).
// GET <prefix><name> answers the DataSet XML (with schema) of the code table <name>, read from
// <dataFolder>/<name>.csv (first line: the column names, e.g. CODE_VALUE,CODE_NAME); gzipped when the
// request accepts gzip; 404 for an unknown name.
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

namespace VALDETEC.Toolkit.Stubs
{
    /// <summary>
    /// 代码表服务器的替身：以DataSet Xml提供数据目录中的代码表
    /// </summary>
    public sealed class CodeTableServer : IDisposable
    {
        private readonly HttpListener fListener;
        private readonly string fDataFolder;
        private readonly Thread fThread;

        public CodeTableServer(string prefix, string dataFolder)
        {
            fDataFolder = dataFolder;
            fListener = new HttpListener();
            fListener.Prefixes.Add(prefix);
            fListener.Start();
            fThread = new Thread(Listen) { IsBackground = true };
            fThread.Start();
        }

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: CodeTableServer <prefix> <dataFolder>");
                return 2;
            }
            using (new CodeTableServer(args[0], args[1]))
            {
                Console.WriteLine("Serving code tables of {0} at {1}; press Ctrl+C to stop.", args[1], args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        private void Listen()
        {
            while (fListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = fListener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                using (HttpListenerResponse response = context.Response)
                    Answer(context.Request, response);
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string name = request.Url.Segments[request.Url.Segments.Length - 1];
            string fileName = Path.Combine(fDataFolder, name + ".csv");
            if (request.HttpMethod != "GET" || name.EndsWith("/", StringComparison.Ordinal) || !File.Exists(fileName))
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }
            byte[] body = ReadTable(name, fileName);
            string encoding = request.Headers["Accept-Encoding"];
            if (encoding != null && encoding.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                using (MemoryStream zipped = new MemoryStream())
                {
                    using (GZipStream gzip = new GZipStream(zipped, CompressionMode.Compress))
                        gzip.Write(body, 0, body.Length);
                    body = zipped.ToArray();
                }
                response.AddHeader("Content-Encoding", "gzip");
            }
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        private static byte[] ReadTable(string name, string fileName)
        {
            using (DataSet dataSet = new DataSet("CodeTable"))
            {
                DataTable table = dataSet.Tables.Add(name);
                string[] lines = File.ReadAllLines(fileName, Encoding.UTF8);
                foreach (string column in lines[0].Split(','))
                    table.Columns.Add(column.Trim());
                for (int i = 1; i < lines.Length; ++i)
                {
                    if (lines[i].Trim().Length > 0)
                        table.Rows.Add(lines[i].Split(','));
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    dataSet.WriteXml(stream, XmlWriteMode.WriteSchema);
                    return stream.ToArray();
                }
            }
        }

        public void Dispose()
        {
            fListener.Close();
            fThread.Join();
        }
    }
}
