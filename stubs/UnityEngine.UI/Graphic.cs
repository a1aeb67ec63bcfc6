// Stand-in for Unity's UI graphics (engine not rebuilt): Graphic, Text, Image, RawImage, Shadow, Outline.
// Nothing is drawn; Text shows its text on the host's text screen (IScreenText).
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        Material m_Material;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public partial class Text : Graphic, IScreenText
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

        static readonly Regex RichTextTag = new Regex("</?(b|i|size|color)(=[^>]*)?>");

        /// <summary>
        /// Width of the longest line without wrapping, estimated from the font size: a wide (CJK, full-width)
        /// character takes fontSize, any other half of it; rich-text tags take none.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in RichTextTag.Replace(m_Text, "").Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line) w += c >= 0x1100 ? m_FontSize : m_FontSize * 0.5f;
                    if (w > widest) widest = w;
                }
                return widest;
            }
        }

        string IScreenText.ScreenText { get { return m_Text; } }
    }

    public partial class Image : Graphic
    {
        Sprite m_Sprite;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>Shown instead of sprite while set; reads as sprite when not set.</summary>
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }

        /// <summary>Sizes the rect to the shown sprite's pixel size (nothing without a sprite).</summary>
        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public partial class RawImage : Graphic
    {
        Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

        /// <summary>Sizes the rect to the texture's pixel size (nothing without a texture).</summary>
        public void SetNativeSize()
        {
            if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }

    /// <summary>A text effect: only switched on and off by the game.</summary>
    public partial class Shadow : UIBehaviour { }
    public partial class Outline : Shadow { }
}
