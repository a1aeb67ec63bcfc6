// Stand-in for Unity's asset types (engine not rebuilt): Texture, Texture2D, Sprite, AudioClip, Material and
// Resources.Load, as blank placeholders. Texture2D keeps the bytes given to LoadImage and reads their size.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        byte[] m_Data;
        Color[] m_Pixels;

        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Keeps the image file's bytes and takes its size from a PNG or JPEG header; false for no data.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            m_Data = data;
            m_Pixels = null;
            int w, h;
            if (ImageSize(data, out w, out h)) { width = w; height = h; }
            return true;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        /// <summary>The bytes last loaded (no encoder: a texture never loaded encodes to no bytes).</summary>
        public byte[] EncodeToPNG() { return m_Data ?? new byte[0]; }
        public byte[] EncodeToJPG() { return m_Data ?? new byte[0]; }

        Color[] Pixels { get { return m_Pixels ?? (m_Pixels = new Color[width * height]); } }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            Color[] p = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (x + i < width && y + j < height) p[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        public void Apply() { }
        public void Compress(bool highQuality) { }
        /// <summary>No renderer: the texture keeps blank pixels; its encoded bytes are the text screen read.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { m_Data = System.Text.Encoding.UTF8.GetBytes(EngineHost.ScreenText()); }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public partial class AudioClip : Object
    {
        /// <summary>Seconds (a blank clip lasts one second).</summary>
        public float length = 1f;
        AudioClip() { }
    }

    public partial class Material : Object
    {
        Material() { }
    }

    public static partial class Resources
    {
        /// <summary>A blank placeholder: an AudioClip for a path naming audio or music, else a Texture2D.</summary>
        public static Object Load(string path)
        {
            string p = path.ToLowerInvariant();
            Type t = p.Contains("audio") || p.Contains("music") || p.Contains("sound") ? typeof(AudioClip) : typeof(Texture2D);
            return Load(path, t);
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = systemTypeInstance == typeof(GameObject) ? new GameObject(path) { m_Blank = true } : (Object)Activator.CreateInstance(systemTypeInstance, true);
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }
    }
}
