// Stand-in for the GIF player plug-in's component (plug-in not rebuilt): it shows a GIF's frames on a RawImage;
// here Load decodes no frame.
using UnityEngine;
using UnityEngine.UI;

public partial class GifTexture : MonoBehaviour
{
    public RawImage imgR_image;

    protected virtual void Start() { }

    protected virtual void Update() { }

    public void Load(byte[] gifBytes)
    {
    }
}
