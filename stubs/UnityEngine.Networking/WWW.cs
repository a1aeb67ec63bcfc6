// Stand-in for Unity's WWW and WWWForm (engine not rebuilt): only the members the game calls. A file:// load has
// finished when the constructor returns (GameDB and TakePhotoManager busy-wait on isDone); http runs on a background
// thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebTransfer m_Transfer;
        Texture2D m_Texture;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            m_Transfer = new WebTransfer(url, "GET", null, null, new Dictionary<string, string>(), 0);
        }

        public bool isDone { get { return m_Transfer.isDone; } }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>Null while running or when it succeeded.</summary>
        public string error { get { return isDone ? m_Transfer.error : null; } }

        public byte[] bytes { get { return isDone ? m_Transfer.data : new byte[0]; } }

        /// <summary>A blank texture holding the bytes received.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Form fields for a POST, sent urlencoded.
    /// </summary>
    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }
}
