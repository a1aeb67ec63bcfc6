// Stand-in for the engine's web transport (engine not rebuilt): real HTTP on a background thread and file:// reads,
// shared by UnityWebRequest and WWW. Setting: PARTNER_SERVER_URL (default GAME_SERVER_URL, then http://127.0.0.1:8377)
// receives the fixed partner hosts the code names (also when the game calls System.Net's WebRequest.Create on them);
// any other host that is not this machine is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>Sends System.Net requests for a fixed partner host to the partner server stand-in.</summary>
    internal sealed class PartnerWebRequestCreator : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateHttp(WebTransfer.MapPartnerHost(uri.AbsoluteUri));
        }
    }

    /// <summary>One transfer: started at once, Done set when it has finished (file:// ones finish before the constructor returns).</summary>
    internal sealed class WebTransfer
    {
        /// <summary>The fixed hosts the game's files name; their paths go to the partner server stand-in.</summary>
        static readonly string[] partnerHosts = { "https://webapi.example", "https://huodong.example", "https://service.example", "https://oauth.platform.example", "http://site.example" };

        readonly ManualResetEventSlim done = new ManualResetEventSlim(false);
        public long responseCode;
        public byte[] data;
        public string error;
        public bool isNetworkError;
        public bool isHttpError;

        public WebTransfer(string url, string method, byte[] body, string contentType, Dictionary<string, string> headers, int timeoutSeconds)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(url.Substring("file://".Length));
                return;
            }
            url = MapPartnerHost(url);
            ThreadPool.QueueUserWorkItem(_ => Fetch(url, method, body, contentType, headers, timeoutSeconds));
        }

        /// <summary>
        /// True once finished. While it runs, each look waits up to one frame's time for it, so the
        /// simulated clock keeps pace with the real transfer instead of racing ahead of it.
        /// </summary>
        public bool isDone
        {
            get { return done.IsSet || done.Wait(TimeSpan.FromSeconds(EngineHost.DeltaTime)); }
        }

        /// <summary>Registers the partner hosts with System.Net once (the engine's frame loop asks for it at start).</summary>
        public static bool RegisterPartnerHosts()
        {
            foreach (string host in partnerHosts)
            {
                WebRequest.RegisterPrefix(host, new PartnerWebRequestCreator());
            }
            return true;
        }

        public static string MapPartnerHost(string url)
        {
            foreach (string host in partnerHosts)
            {
                if (url.StartsWith(host + "/", StringComparison.OrdinalIgnoreCase) || url.Equals(host, StringComparison.OrdinalIgnoreCase))
                {
                    return PartnerServerUrl() + url.Substring(host.Length);
                }
            }
            return url;
        }

        static string PartnerServerUrl()
        {
            string url = Environment.GetEnvironmentVariable("PARTNER_SERVER_URL");
            if (string.IsNullOrEmpty(url)) url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8377";
            return url.TrimEnd('/');
        }

        void ReadFile(string path)
        {
            try
            {
                data = File.ReadAllBytes(Uri.UnescapeDataString(path));
                responseCode = 0;
            }
            catch (Exception e)
            {
                Fail("Cannot read file: " + e.Message);
            }
            done.Set();
        }

        void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            data = new byte[0];
        }

        void Fetch(string url, string method, byte[] body, string contentType, Dictionary<string, string> headers, int timeoutSeconds)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                {
                    Fail("Malformed URL: " + url);
                    return;
                }
                if (!uri.IsLoopback)
                {
                    Fail("Cannot resolve destination host (outside addresses are not called): " + uri.Host);
                    return;
                }

                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.Proxy = null;
                request.Method = method;
                if (timeoutSeconds > 0) request.Timeout = timeoutSeconds * 1000;
                foreach (var header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
                if (body != null)
                {
                    request.ContentType = contentType;
                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
                }

                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    response = e.Response as HttpWebResponse;
                    if (response == null)
                    {
                        Fail(e.Status == WebExceptionStatus.Timeout ? "Request timeout" : "Cannot connect to destination host");
                        return;
                    }
                }

                using (response)
                using (var stream = response.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    data = ms.ToArray();
                    responseCode = (long)response.StatusCode;
                }
                if (responseCode >= 400)
                {
                    isHttpError = true;
                    error = string.Format("HTTP/1.1 {0} {1}", responseCode, response.StatusDescription);
                }
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
            finally
            {
                done.Set();
            }
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly bool partnerHostsRegistered = Networking.WebTransfer.RegisterPartnerHosts();
    }
}
