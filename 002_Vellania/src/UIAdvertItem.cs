/*
 * Shows one advert tile: SetModel displays image bytes already on the model, as a GIF or a static
 * texture, and requests a download from the cover URL when there are none. The download callback
 * applies its result only if the tile still holds the same advert id, and a left click opens the
 * advert's URL.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIAdvertItem : UnityEngine.UI.UIView
{
    public RawImage rawImg;
    public GifTexture gif_image;
    public Model.AdvertInfo model;
    private Texture2D texture2D;
    void Update()
    {
    }

    public void SetModel(Model.AdvertInfo model) {
        this.model = model;
        if (model.isGif) {
            SetGifTexture(model.imageData);
        } else {
            SetTexture(model.imageData);
        }
        if (!string.IsNullOrEmpty(model.coverImageUrl)) {
            if(model.imageData==null || model.imageData.Length==0) {
                NetworkOperate.instance.LoadAdvertImage(model, OnLoadAdvertImage);
            }
        }
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) {
            return;
        }
        if (!string.IsNullOrEmpty(model.url)) {
            Debug.Log(model.url);
            Application.OpenURL(model.url);
        }
    }

    private void OnLoadAdvertImage(Model.AdvertInfo advert, bool isGif, byte[] data, bool isError) {
        if(!isError) {
            // Drops a response that arrives after SetModel switched this tile to another advert.
            if(model.id==advert.id) {
                // Uses the loader's isGif flag rather than model.isGif.
                if (isGif) {
                    SetGifTexture(data);
                } else {
                    SetTexture(data);
                }
            }
        }
    }

    private void SetTexture(byte[] data) {
        if (data != null && data.Length > 0) {
            rawImg.color = Color.white;
            // One texture per tile, made once; LoadImage resizes it to each decoded image.
            if (texture2D == null) {
                texture2D = new Texture2D(100, 100);
            }
            texture2D.LoadImage(data);
            texture2D.Apply();
            rawImg.texture = texture2D;
            // Turns off the GIF component when a static image is shown; SetGifTexture turns it
            // back on.
            gif_image.enabled = false;
        }
    }
    private void SetGifTexture(byte[] data) {
        if (data != null && data.Length > 0) {
            rawImg.color = Color.white;
            gif_image.enabled = true;
            gif_image.Load(data);
        }
    }
}
