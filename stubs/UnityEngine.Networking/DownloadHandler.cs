// Stand-in for Unity's download handlers (engine not rebuilt): they keep the bytes received; textures and clips are
// blank placeholders holding those bytes.
using System.Text;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler
    {
        byte[] m_Data;

        internal bool isDone { get { return m_Data != null; } }

        internal virtual void Complete(byte[] data)
        {
            m_Data = data ?? new byte[0];
        }

        public byte[] data { get { return m_Data; } }

        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
    }

    public sealed partial class DownloadHandlerBuffer : DownloadHandler { }

    public sealed partial class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;

        /// <summary>Null when nothing was received.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && data != null && data.Length > 0)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(data);
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }

    public sealed partial class DownloadHandlerAudioClip : DownloadHandler
    {
        AudioClip m_Clip;

        /// <summary>
        /// The url and audio type are ignored in this stub, and the clip is a blank one holding the
        /// raw bytes, unlike Unity, which decodes the audio.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }

        /// <summary>Null when nothing was received.</summary>
        public AudioClip audioClip
        {
            get
            {
                if (m_Clip == null && data != null && data.Length > 0)
                {
                    m_Clip = AudioClip.FromBytes(data);
                }
                return m_Clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;
        }
    }
}
