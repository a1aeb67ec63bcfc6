using UnityEngine;
using UnityEngine.UI;
using Model;

/// <summary>
/// A user's photo. Show puts up the logged-in player's photo (loaded once); LoadUserPhoto shows the
/// given user's, keeping the loaded texture on the user.
/// </summary>
public class UIUserPhoto : MonoBehaviour
{
    public RawImage rawimg_photo;

    public void Show()
    {
        gameObject.SetActive(true);
        if (rawimg_photo.texture == null && GameArchive.IsLogin())
        {
            LoadUserPhoto(GameArchive.GetUser());
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void LoadUserPhoto(User user)
    {
        if (user.avatar != null)
        {
            rawimg_photo.texture = user.avatar;
            return;
        }
        NetworkOperate.instance.LoadPhoto(user, OnLoadPhoto);
    }

    private void OnLoadPhoto(User user, Texture2D texture, bool isError)
    {
        // A photo that failed to load leaves the default picture.
        if (isError || texture == null || this == null)
            return;
        user.avatar = texture;
        rawimg_photo.texture = texture;
    }
}
