/*
 * Gets a photo for the UI. Both buttons call GetImage, which asks the Android activity's TakePhoto
 * method to pick or capture an image into the photo cache folder. A result arrives either as a
 * file name through TakePhotoMessgae, which loads the file with WWW, or as an IOSImagePickResult
 * through OnImage. Both paths end in OnTakePhoto, which shows the texture on rimg_photo when it is
 * set and passes the texture and bytes to onTakePhoto.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extension;

/// <summary> 调用手机摄像头拍照 </summary>
public class TakePhotoManager : MonoBehaviour
{
    private Canvas daf;
    public RawImage rimg_photo;
    public Button btn_openPhoto;

    public Button btn_openCamera;

    public Action<Texture2D, byte[]> onTakePhoto;//传递拍照的结果

    void Start()
    {
        if (btn_openPhoto != null)
        {
            btn_openPhoto.onClick.AddListener(OpenPhoto);
        }
        if (btn_openCamera != null)
        {
            btn_openCamera.onClick.AddListener(OpenCamera);
        }

    }

    void Update()
    {

    }

    private void OpenPhoto()
    {
        GetImage(Type.OpenPhoto, 100, 1, 1);
    }

    private void OpenCamera()
    {
        GetImage(Type.OpenCamera, 100, 1, 1);
    }

    private void TakePhotoMessgae(string msg)
    {
        Debug.Log("TakePhotoMessgae:" + msg);
        StartCoroutine(LoadTexture(msg));

    }

    IEnumerator LoadTexture(string pathAndName)
    {
        // The name is appended straight to the cache path with no separator added, so it must be
        // relative to that folder.
        string path = "file://" + UrlManager.GetPhotoCachePersistentDataPath() + pathAndName;

        Debug.Log(path);
        WWW www = new WWW(path);
        // Yields one frame at a time until the load completes, so the yield on www after it
        // finishes at once.
        while (!www.isDone)
        {
            yield return null;
        }
        yield return www;
        OnTakePhoto(www.texture, www.bytes);
    }
    private void OnTakePhoto(Texture2D texture, byte[] data) {
        if (rimg_photo != null)
        {
            rimg_photo.texture = texture;
        }
        if (onTakePhoto != null)
        {
            onTakePhoto(texture, data);
        }
    }
    private void OnImage(IOSImagePickResult result)
    {
        // A failed pick is dropped, so neither rimg_photo nor onTakePhoto hears about it.
        if (result.IsSucceeded)
        {
            OnTakePhoto(result.Image, result.ImageData);
        }
    }

    public enum Type
    {
        OpenPhoto,
        OpenCamera
    }

    /// <summary>
    /// type.ToString() sends the enum member name, OpenPhoto or OpenCamera, as the mode string.
    /// Both buttons pass a base size of 100 and a 1:1 aspect.
    /// </summary>
    public void GetImage(Type type, int baseSize, int aspectX, int aspectY)
    {
        Debug.Log(type.ToString());

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("TakePhoto", new object[] { type.ToString(), UrlManager.GetPhotoCachePersistentDataPath(),
                baseSize,
                aspectX,
                aspectY
            });
        }
    }

}
