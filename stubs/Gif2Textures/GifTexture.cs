// Stand-in for the GIF player plug-in's component (plug-in not rebuilt): it shows a GIF's frames on a RawImage;
// here Load only keeps the bytes, no frame is decoded.
using UnityEngine;
using UnityEngine.UI;

public partial class GifTexture : MonoBehaviour
{
    public RawImage imgR_image;

    /// <summary>The GIF last loaded.</summary>
    public byte[] gifBytes { get; private set; }

    protected virtual void Start() { }

    protected virtual void Update() { }

    public void Load(byte[] gifBytes)
    {
        this.gifBytes = gifBytes;
    }
}
