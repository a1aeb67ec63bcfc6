// Stand-in for Unity's UnityWebRequest and its texture and multimedia forms (engine not rebuilt): only the members the
// game calls. Real HTTP on a background thread (isDone flips when it has finished) and file:// reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }
}

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        byte[] m_Body;
        string m_ContentType;
        WebTransfer m_Transfer;

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 waits as long as the transport allows.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        /// <summary>The form's fields go in the body (urlencoded, or multipart when it holds binary data).</summary>
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer() };
            request.m_Body = form.data;
            request.m_ContentType = form.headers["Content-Type"];
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Transfer = new WebTransfer(url, method, m_Body, m_ContentType, m_Headers, timeout);
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone
        {
            get
            {
                // A read may wait up to one frame's time on the transfer in this stub, unlike
                // Unity, whose isDone returns at once.
                if (m_Transfer == null || !m_Transfer.isDone) return false;
                // Here the handler gets the received bytes only when isDone is read and found
                // true, while Unity fills it during the transfer.
                if (downloadHandler != null && !downloadHandler.isDone) downloadHandler.Complete(m_Transfer.data);
                return true;
            }
        }

        public bool isNetworkError { get { return isDone && m_Transfer.isNetworkError; } }
        public bool isHttpError { get { return isDone && m_Transfer.isHttpError; } }
        public string error { get { return isDone ? m_Transfer.error : null; } }
        public long responseCode { get { return isDone ? m_Transfer.responseCode : 0; } }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's frees the native request.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>A coroutine yielding it waits until the request is done.</summary>
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; private set; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public override bool isDone { get { return webRequest.isDone; } }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture() };
        }
    }

    public static partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }
}
