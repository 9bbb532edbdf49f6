// Stand-in for the manufacturer's web service that QuameTix's JalvirixServer and RssReader ask
// (last software version, last firmware of an application and its file, news feed) and that the
// Modbus/M-Bus template explorer's TemplateServer asks (manufacturers, templates). A plain
// loopback HTTP server answering from the files of a folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebService
{
    public static class Program
    {
        /// <summary>
        /// WebService.exe [--port 8085] [--folder site]
        /// site/software/&lt;type&gt;.json   GET  /v1/software-last-version/&lt;type&gt;  -> {"software": ...}
        /// site/firmware/*.bin (+ .txt) POST /v1/firmware-last-version/         -> {"firmware": ...}
        /// site/templates/index.json    GET  /templates/manufacturers            -> {"manufacturers": ...}
        ///                              GET  /templates/list?internal=..&amp;external=.. -> {"templates": ...}
        /// any other file               GET  /&lt;path&gt; (e.g. /en/news.rss, /firmware/x.bin)
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 8085;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--folder")
                    folder = Path.GetFullPath(args[i + 1]);
            }

            HttpListener listener = Start(port, folder);
            Console.WriteLine("Web service stand-in on http://127.0.0.1:{0}/ from {1}", port, folder);
            var stop = new System.Threading.ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            listener.Close();
            return 0;
        }

        /// <summary>Listens on http://127.0.0.1:port/ and answers from folder until the listener is closed.</summary>
        public static HttpListener Start(int port, string folder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new System.Threading.Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    try
                    {
                        Answer(context, folder);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        context.Response.StatusCode = 500;
                    }
                    context.Response.Close();
                }
            }) { IsBackground = true, Name = "WebService" }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string folder)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            Console.WriteLine("{0} {1}", context.Request.HttpMethod, path);

            if (path.StartsWith("/v1/software-last-version/"))
            {
                string file = Path.Combine(folder, "software", Path.GetFileName(path.TrimEnd('/')) + ".json");
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                // "url" and "changelog" may be paths of this service; they are answered as full URLs.
                JObject software = JObject.Parse(File.ReadAllText(file));
                Uri service = new Uri(context.Request.Url.GetLeftPart(UriPartial.Authority) + "/");
                foreach (string key in new[] { "url", "changelog" })
                {
                    if (software[key] != null)
                        software[key] = new Uri(service, (string)software[key]).ToString();
                }
                Send(context, "application/json", Encoding.UTF8.GetBytes(new JObject { { "software", software } }.ToString(Formatting.None)));
            }
            else if (path.TrimEnd('/') == "/v1/firmware-last-version")
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                JObject request = JObject.Parse(body);
                string appName = (string)request["firmware"]["app_name"];
                JObject firmware = LastFirmware(folder, appName, (string)request["firmware"]["compatibility_id"]);
                if (firmware == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                Send(context, "application/json", Encoding.UTF8.GetBytes(new JObject { { "firmware", firmware } }.ToString(Formatting.None)));
            }
            else if (path.TrimEnd('/') == "/templates/manufacturers" || path.TrimEnd('/') == "/templates/list")
            {
                string index = Path.Combine(folder, "templates", "index.json");
                JArray templates = File.Exists(index) ? (JArray)JObject.Parse(File.ReadAllText(index))["templates"] : new JArray();
                JObject answer;
                if (path.TrimEnd('/') == "/templates/manufacturers")
                {
                    var manufacturers = templates.Select(t => (JObject)t["manufacturer"])
                        .GroupBy(m => (int)m["id"]).Select(g => g.First()).OrderBy(m => (string)m["name"]);
                    answer = new JObject { { "manufacturers", new JArray(manufacturers) } };
                }
                else
                {
                    // The templates for this pair of protocols, each file as a full URL of this service.
                    string intProtocol = context.Request.QueryString["internal"] ?? "";
                    string extProtocol = context.Request.QueryString["external"] ?? "";
                    string baseUrl = context.Request.Url.GetLeftPart(UriPartial.Authority) + "/";
                    var found = templates.Cast<JObject>()
                        .Where(t => string.Equals((string)t["protocolInternal"]["name"], intProtocol, StringComparison.OrdinalIgnoreCase)
                            && string.Equals((string)t["protocolExternal"]["name"], extProtocol, StringComparison.OrdinalIgnoreCase))
                        .Select(t =>
                        {
                            JObject copy = (JObject)t.DeepClone();
                            copy["file"] = new Uri(new Uri(baseUrl), (string)t["file"]).ToString();
                            return copy;
                        });
                    answer = new JObject { { "templates", new JArray(found) } };
                }
                Send(context, "application/json", Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
            }
            else
            {
                string file = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
                if (Directory.Exists(file))
                    file = Path.Combine(file, "index.html");
                if (!file.StartsWith(folder) || !File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                Send(context, ContentType(file), File.ReadAllBytes(file));
            }
        }

        /// <summary>
        /// The firmware files of site/firmware whose header names this application; the highest
        /// version wins. Header: model name at 16 (32 bytes), version at 48 (4 bytes, last part
        /// first). Its changelog is the .txt file of the same name.
        /// </summary>
        private static JObject LastFirmware(string folder, string appName, string compatibilityId)
        {
            string firmwareFolder = Path.Combine(folder, "firmware");
            if (!Directory.Exists(firmwareFolder))
                return null;
            var found = Directory.GetFiles(firmwareFolder, "*.bin")
                .Select(f => new { File = f, Header = ReadHeader(f) })
                .Where(f => f.Header != null && Encoding.ASCII.GetString(f.Header, 16, 32).Trim('\0') == appName)
                .Select(f => new { f.File, Version = new Version(f.Header[51], f.Header[50], f.Header[49], f.Header[48]) })
                .OrderByDescending(f => f.Version)
                .FirstOrDefault();
            if (found == null)
                return null;
            string changelog = Path.ChangeExtension(found.File, ".txt");
            return new JObject
            {
                { "compatibility_id", compatibilityId },
                { "app_name", appName },
                { "version", found.Version.ToString() },
                { "file_name", Path.GetFileName(found.File) },
                { "file_path", "firmware/" + Path.GetFileName(found.File) },
                { "last_updated", File.GetLastWriteTime(found.File).ToString("yyyy-MM-dd HH:mm:ss") },
                { "changelog", File.Exists(changelog) ? File.ReadAllText(changelog) : "" },
            };
        }

        private static byte[] ReadHeader(string file)
        {
            byte[] header = new byte[128];
            using (FileStream fs = File.OpenRead(file))
                return fs.Read(header, 0, 128) == 128 ? header : null;
        }

        private static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".rss": return "application/rss+xml";
                case ".xml": return "application/xml";
                case ".json": return "application/json";
                case ".html": return "text/html";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }

        private static void Send(HttpListenerContext context, string contentType, byte[] data)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
