// Stand-in for Unity's WWW and WWWForm (engine not rebuilt): only the members the game calls. A file:// load has
// finished when the constructor returns (GameDB and TakePhotoManager busy-wait on isDone); http runs on a background
// thread.
using System;
using System.Collections.Generic;
using System.IO;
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

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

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
    /// Form fields for a POST: sent urlencoded, or as multipart/form-data once binary data is added.
    /// </summary>
    public partial class WWWForm
    {
        class Field { public string name; public byte[] value; public string fileName; public string mimeType; }

        readonly List<Field> m_Fields = new List<Field>();
        readonly string m_Boundary = "----UnityForm" + Guid.NewGuid().ToString("N");
        bool m_Multipart;

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new Field { name = fieldName, value = Encoding.UTF8.GetBytes(value ?? string.Empty) });
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Multipart = true;
            m_Fields.Add(new Field { name = fieldName, value = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", m_Multipart ? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded" } };
            }
        }

        public byte[] data
        {
            get
            {
                var body = new MemoryStream();
                for (int i = 0; i < m_Fields.Count; i++)
                {
                    Field f = m_Fields[i];
                    if (!m_Multipart)
                    {
                        Write(body, (i > 0 ? "&" : "") + Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.value)));
                        continue;
                    }
                    Write(body, "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    Write(body, f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n" : "\r\n\r\n");
                    body.Write(f.value, 0, f.value.Length);
                    Write(body, "\r\n");
                }
                if (m_Multipart) Write(body, "--" + m_Boundary + "--\r\n");
                return body.ToArray();
            }
        }

        static void Write(Stream stream, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            stream.Write(b, 0, b.Length);
        }
    }
}
