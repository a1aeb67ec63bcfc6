// Stand-in for the game's server (not rebuilt): answers each command path from a reply book and records each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// One request as the server saw it: form holds the urlencoded or multipart text fields,
    /// files the multipart binary parts (by field name).
    /// </summary>
    public class ServerRequest
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A query field, else a form field, else null.</summary>
        public string this[string key]
        {
            get
            {
                string v;
                return Query.TryGetValue(key, out v) || Form.TryGetValue(key, out v) ? v : null;
            }
        }
    }

    /// <summary>
    /// HTTP server on 127.0.0.1. The reply book maps a command path ("/Friendship/SearchFriend") to
    /// its reply; a key may add fields ("/Card/ChapterList?islandID=4") that the request's query or
    /// form must hold, and the key with the most matching fields wins. A command with no reply gets
    /// {"ret":1,"msg":...}.
    /// </summary>
    public class GameServer : IDisposable
    {
        class Reply { public byte[] body; public string contentType; }

        readonly Dictionary<string, Reply> book = new Dictionary<string, Reply>();
        readonly List<ServerRequest> requests = new List<ServerRequest>();
        HttpListener listener;
        Thread thread;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>Port 0 takes a free port.</summary>
        public GameServer(int port = 0)
        {
            Port = port != 0 ? port : FreePort();
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public GameServer Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            return this;
        }

        public void Dispose()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            listener = null;
        }

        /// <summary>Sets the JSON reply of a key (path, optionally with ?field=value pairs).</summary>
        public void SetReply(string key, string json)
        {
            SetReply(key, Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8");
        }

        public void SetReply(string key, byte[] body, string contentType)
        {
            lock (book) book[key] = new Reply { body = body, contentType = contentType };
        }

        /// <summary>
        /// A book file: a JSON object, key -> reply. An object or array is the JSON reply; a string
        /// names a file (relative to the book) served as it is, e.g. an image.
        /// </summary>
        public void LoadBook(string file)
        {
            var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
            foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
            {
                if (p.Value.Type == JTokenType.String)
                {
                    var path = System.IO.Path.Combine(dir, (string)p.Value);
                    SetReply(p.Name, File.ReadAllBytes(path), ContentType(path));
                }
                else
                {
                    SetReply(p.Name, p.Value.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
        }

        static string ContentType(string path)
        {
            switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".mp3": return "audio/mpeg";
                case ".wav": return "audio/wav";
                case ".json": return "application/json; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        /// <summary>Copy of the requests received so far, oldest first.</summary>
        public List<ServerRequest> Requests
        {
            get { lock (requests) return requests.ToList(); }
        }

        /// <summary>The requests received for a path, oldest first.</summary>
        public List<ServerRequest> RequestsTo(string path)
        {
            return Requests.Where(r => r.Path == path).ToList();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Serve(context); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
            }
        }

        void Serve(HttpListenerContext context)
        {
            var request = Read(context.Request);
            lock (requests) requests.Add(request);

            Reply reply = Find(request);
            if (reply == null)
            {
                var json = new JObject { { "ret", 1 }, { "msg", "no reply for " + request.Path } };
                reply = new Reply { body = Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None)), contentType = "application/json; charset=utf-8" };
            }

            var response = context.Response;
            response.StatusCode = 200;
            response.ContentType = reply.contentType;
            response.ContentLength64 = reply.body.Length;
            response.OutputStream.Write(reply.body, 0, reply.body.Length);
            response.OutputStream.Close();
        }

        Reply Find(ServerRequest request)
        {
            lock (book)
            {
                Reply best = null;
                int bestCount = -1;
                foreach (var entry in book)
                {
                    var parts = entry.Key.Split(new[] { '?' }, 2);
                    if (parts[0] != request.Path) continue;
                    var fields = parts.Length > 1 ? ParseQuery(parts[1]) : new Dictionary<string, string>();
                    if (fields.Any(f => request[f.Key] != f.Value)) continue;
                    if (fields.Count > bestCount)
                    {
                        best = entry.Value;
                        bestCount = fields.Count;
                    }
                }
                return best;
            }
        }

        static ServerRequest Read(HttpListenerRequest http)
        {
            var request = new ServerRequest { Method = http.HttpMethod, Path = http.Url.AbsolutePath };
            request.Query = ParseQuery(http.Url.Query.TrimStart('?'));
            foreach (string key in http.Headers.AllKeys)
                request.Headers[key] = http.Headers[key];

            byte[] body;
            using (var ms = new MemoryStream())
            {
                http.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }

            var contentType = http.ContentType ?? string.Empty;
            if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                request.Form = ParseQuery(Encoding.UTF8.GetString(body));
            }
            else if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                var boundary = contentType.Substring(contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"');
                ReadMultipart(body, boundary, request);
            }
            return request;
        }

        static Dictionary<string, string> ParseQuery(string query)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                fields[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : string.Empty;
            }
            return fields;
        }

        /// <summary>Parts are split on "--boundary"; a part with a filename goes to Files.</summary>
        static void ReadMultipart(byte[] body, string boundary, ServerRequest request)
        {
            var marker = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, marker, 0);
            while (pos >= 0)
            {
                int start = pos + marker.Length;
                int next = IndexOf(body, marker, start);
                if (next < 0) break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headerEnd > 0 && headerEnd < next)
                {
                    var headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                    int dataStart = headerEnd + 4;
                    int dataLength = next - 2 - dataStart; // the part ends with \r\n before the marker
                    var data = new byte[Math.Max(0, dataLength)];
                    Array.Copy(body, dataStart, data, 0, data.Length);
                    var name = HeaderValue(headers, "name");
                    if (name != null)
                    {
                        if (HeaderValue(headers, "filename") != null) request.Files[name] = data;
                        else request.Form[name] = Encoding.UTF8.GetString(data);
                    }
                }
                pos = next;
            }
        }

        static string HeaderValue(string headers, string key)
        {
            var m = System.Text.RegularExpressions.Regex.Match(headers, "[; ]" + key + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
