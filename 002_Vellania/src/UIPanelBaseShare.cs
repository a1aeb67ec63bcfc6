/*
 * Share panel that builds a ShareMessage from the text box, a screenshot or a remote image, and
 * sends it to QQ, QZone, WeChat, WeChat Moments or the Vellania API. GetCapture fills
 * shareImageData. SaveShareImage writes those bytes to a fixed file and points the message at it,
 * while Share_Vellania sends the bytes directly. Every Share_ method reports through
 * ShareResultHandler. A success, or a cancel from a platform other than Vellania, goes to
 * DidShareSuccessed. That method either requests the share award and applies the returned HP and
 * crystal totals, or simply confirms and raises onShareSuccessed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using cn.sharesdk.unity3d;

public class UIPanelBaseShare : UIView
{
    public UIHealthCrystalManager healthCrystal;
    public Sprite spr_crystal;
    public GameObject richContent;
    public RawImage rimg_image;
    public InputField ipt_message;
    public RawImage imageOnly;
    /// <summary>
    /// Receives the JPG bytes at the end of every GetCapture, including when the cached capture is
    /// reused.
    /// </summary>
    public System.Action<byte[]> onCaptured;
    public System.Action<PlatformType> onShareSuccessed;

    /// <summary>
    /// When true, a confirmed share first requests the award from the server and reports success
    /// only after the reply. When false, success is reported at once.
    /// </summary>
    public bool hasShareAward;

    public string content
    {
        get
        {
            return ipt_message.text;
        }
    }

    public Text txt_charCount;

    /// <summary>
    /// A single message is reused across shares, so settings made by earlier Set... calls stay on
    /// it unless a later call replaces them.
    /// </summary>
    ShareMessage message = new ShareMessage();
    Texture2D shareImage;
    /// <summary>
    /// Set to true once the current capture has been written to disk. GetCapture with isUserCache
    /// then skips recapturing, and ClearImageCache resets the flag.
    /// </summary>
    bool saveShareImage = false;

    protected override void Start()
    {
        base.Start();

        ShareSDKManager.instance.SetActive(true);
        if(txt_charCount != null)
        {
        	ipt_message.onValueChanged.AddListener(SetCharCount);
        	txt_charCount.gameObject.SetActive(false);
        }
    }

    void SetCharCount(string msg)
    {
        if (txt_charCount != null)
        {
            int length = msg.Length;
            // Example: 150 characters gives "<color=red>150</color>/140", which colours the
            // over-limit count red as rich text. 140 or fewer give a plain "n/140".
            if (length <= 140)
            {
                txt_charCount.text = string.Format("{0}/140", length);
            }
            else
            {
                txt_charCount.text = string.Format("<color=red>{0}</color>/140", length);
            }
        }
    }

    public void SetShareMessage(string messgae)
    {
        Debug.Log("ShareMessage: " + messgae);
        ipt_message.text = messgae;
        message.SetShareText(messgae);
        SetCharCount(messgae);
    }

    public void ShowImageOnly(Texture2D texture)
    {
        if (imageOnly != null)
        {
            imageOnly.texture = texture;
            imageOnly.gameObject.SetActive(true);
        }
        if (richContent != null)
        {
            richContent.SetActive(false);
        }
    }

    public void SetShareTexture(Texture2D texture)
    {
        if (texture != null)
        {
            RectTransform rect = rimg_image.rectTransform;
            // Keeps the RawImage width and derives its height from the texture's aspect ratio.
            // Example: width 300 with a 1080x1920 texture gives 300 / 1080 * 1920 = 533.3.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.x / texture.width * texture.height);
        }
        rimg_image.texture = texture;
    }

    /// <summary>
    /// 分享图
    /// </summary>
    public byte[] shareImageData
    {
        get;
        private set;
    }

    public void SetImageData(byte[] imageData)
    {
        shareImageData = imageData;
    }

    public void SetImagePath(string path)
    {
        message.SetImagePath(path);
    }

    public void ClearImageCache()
    {
        saveShareImage = false;
        shareImage = null;
        shareImageData = null;
    }

    public GameObject buttonGroup;

    /// <summary>
    /// Hides the buttons and waits three frame ends so the frame without them has been rendered,
    /// since ReadPixels copies whatever was last drawn. With isUserCache true and an image already
    /// saved, the earlier capture and its bytes are reused instead.
    /// </summary>
    public IEnumerator GetCapture(bool isUserCache)
    {
        buttonGroup.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (!isUserCache)
        {
            saveShareImage = false;
        }

        if(!saveShareImage)
        {
            int width = Screen.width;
            int height = Screen.height;
            shareImage = new Texture2D(width, height, TextureFormat.RGB24, false);
            shareImage.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
            // The JPG bytes are encoded before Compress, so they come from the uncompressed
            // pixels. The compressed texture is only used for the on-panel preview.
            shareImageData = shareImage.EncodeToJPG();
            shareImage.Compress(false);
            shareImage.Apply();
            SetShareTexture(shareImage);
        }

        buttonGroup.SetActive(true);
        if (onCaptured != null)
        {
            onCaptured(shareImageData);
        }
    }

    /// <summary>
    /// Writes the current bytes to the fixed screenshot file only once per capture, guarded by
    /// saveShareImage, but always points the message's image path at that file.
    /// </summary>
    public void SaveShareImage()
    {
        if (!saveShareImage)
        {
            saveShareImage = true;
            Encryption.CreateFile(UrlManager.GetCaptureScreenshotPath() + "Lexidata.jpg", shareImageData);
        }
        message.SetImagePath(UrlManager.GetCaptureScreenshotPath() + "Lexidata.jpg");
    }

    public void SetShareUrl(string url)
    {
        message.SetShareUrl(url);
    }

    public void SetShareImageUrl(string url)
    {
        Debug.Log("SetShareImageUrl: " + url);
        message.SetImageUrl(url);
    }

    /// <summary>
    /// Chapter-report share: clears the image URL and points the image path at the screenshot file
    /// written by SaveShareImage.
    /// </summary>
    public void SetShareMessage(string msg, string userId, int chapterId)
    {
        SetShareMessage(msg);
        SetShareUrl(UrlManager.GetShareChapterReportUrl(userId,chapterId));
        message.SetImageUrl(string.Empty);
        message.SetImagePath(UrlManager.GetCaptureScreenshotPath() + "Lexidata.jpg");
    }

    public void SetShareAnswerMessage(string msg, int cardId, float finishTime, int rate)
    {
        SetShareMessage(msg);
        SetShareUrl(UrlManager.GetShareCardAnswerUrl(cardId, finishTime, rate));
        message.SetImageUrl(string.Empty);
        message.SetImagePath(UrlManager.GetCaptureScreenshotPath() + "Lexidata.jpg");
    }


    /// <summary>
    /// Uses a fixed remote image instead of a screenshot and clears the local image path.
    /// </summary>
    public void SetSharePKMessage()
    {
        SetShareMessage("我在爱魔数内发起了pk，快来爱魔数挑战好友吧！");
        SetShareUrl("https://service.example/Account/PkShare");
        message.SetImagePath(string.Empty);
        message.SetImageUrl("https://service.example/Common/images/pkshare.png");
    }

    protected PlatformType sharePlatformType;
    bool isSharing;

    #region 分享


    /// <summary>
    /// 分享到QQ
    /// </summary>
    public void Share_QQ()
    {
        message.SetShareTitle("爱魔数");
        message.SetShareText(content);
        isSharing = true;
        ShareSDKManager.ssdk.shareHandler = ShareResultHandler;
        ShareSDKManager.ssdk.ShareContent(PlatformType.QQZone, message.content);
    }

    /// <summary>
    /// 分享到Qzone
    /// </summary>
    public void Share_Qzone()
    {
        message.SetShareTitle("爱魔数");
        message.SetShareText(content);
        Debug.Log("点击分享到：" + PlatformType.QZone.ToString());
        isSharing = true;
        ShareSDKManager.ssdk.shareHandler = ShareResultHandler;
        ShareSDKManager.ssdk.ShareContent(PlatformType.QZone, message.content);
    }

    /// <summary>
    /// 分享给微信朋友
    /// </summary>
    public void Share_WeChat()
    {
        message.SetShareTitle("爱魔数");
        message.SetShareText(content);
        isSharing = true;
        ShareSDKManager.ssdk.shareHandler = ShareResultHandler;
        ShareSDKManager.ssdk.ShareContent(PlatformType.WeChat, message.content);

    }

    /// <summary>
    /// 分享到微信朋友圈
    /// </summary>
    public void Share_WeChatMoments()
    {
        // Moments receives the typed content as its title, not as body text.
        message.SetShareTitle(content);
        isSharing = true;
        ShareSDKManager.ssdk.shareHandler = ShareResultHandler;
        ShareSDKManager.ssdk.ShareContent(PlatformType.WeChatMoments, message.content);
    }

    /// <summary>
    /// 分享到爱朋
    /// </summary>
    public void Share_Vellania()
    {
        isSharing = true;
        message.SetShareTitle("爱魔数");
        message.SetShareText(content);
        // The loading overlay is shown only when the Vellania app is not installed.
        // OnApplicationPause closes it if the app resumes while a share is still pending.
        if(!ShareSDKManager.vellaniaApi.IsInstalledAPP())
        {
            PublicUIManager.instance.ShowLoading("分享中...");
        }
        StartCoroutine(ShareVellania());
    }

    /// <summary>
    /// Waits two frame ends, then hands the message fields and the raw captured bytes to the
    /// Vellania API with ShareResultHandler as its callback.
    /// </summary>
    IEnumerator ShareVellania()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        ShareSDKManager.vellaniaApi.ShareContent(message.shareUrl, message.shareText, shareImageData, message.imagePath, message.shareImageUrl, ShareResultHandler);
    }

    #endregion

    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.Log("ShareResultHandler:" + GameData.vellaniaAction);
        Debug.Log("ShareResultHandler:" + GameData.preVellaniaAction);
        // Restores vellaniaAction to the value saved before the share, whatever the result state.
        GameData.vellaniaAction = GameData.preVellaniaAction;
        isSharing = false;
        PublicUIManager.instance.CloseLoading();
        Debug.Log(type.ToString());
        if (state == ResponseState.Success)
        {
            DidShareSuccessed(type);
        }
        else if (state == ResponseState.Fail)
        {
            PublicUIManager.instance.ShowAlert("分享失败", string.Empty);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("ShareResultHandler:Cancel");
            if (type == PlatformType.Vellania)
            {
                PublicUIManager.instance.ShowAlert(string.Empty, "你取消了分享");
            }
            else
            {
                // A cancel from the chat platforms counts as success and still earns the reward;
                // only a cancel from Vellania is reported as a cancel.
                DidShareSuccessed(type);
            }
        }
        else if (state == ResponseState.Begin)
        {
            Debug.Log("ShareResultHandler:Begin");
        }
        else
        {
            Debug.Log("ShareResultHandler !");
        }
    }

    /// <summary>
    /// 编辑器下的分享结果回调
    /// </summary>
    IEnumerator DidEditorShareSuccessed(PlatformType type)
    {
        yield return new WaitForSeconds(1);
        DidShareSuccessed(type);
    }

    /// <summary>
    /// sharePlatformType is stored so that OnActionAwardShare, whose reply carries only HP and
    /// crystals, can still raise onShareSuccessed with the right platform.
    /// </summary>
    void DidShareSuccessed(PlatformType type)
    {
        sharePlatformType = type;
        if (hasShareAward)
        {
            RequestActionAwardShare();
        }
        else
        {
            PublicUIManager.instance.CloseLoading();
            PublicUIManager.instance.ShowAlert(string.Empty, "分享成功");
            if (onShareSuccessed != null)
            {
                onShareSuccessed(type);
            }
        }
    }

    ActionAwardShare action_awardShare;

    /// <summary>
    /// The action is built once and reused. Its callbacks are bound when it is created, and
    /// OnDestroy removes them.
    /// </summary>
    void RequestActionAwardShare()
    {
        PublicUIManager.instance.ShowLoading("分享中...");
        if (action_awardShare == null)
        {
            action_awardShare = new ActionAwardShare();
            action_awardShare.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_awardShare.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_awardShare.onError = PublicUIManager.instance.OnActionError;
            action_awardShare.onReceive = OnActionAwardShare;
        }
        action_awardShare.Run();
    }

    /// <summary>
    /// The server returns totals, not increments. The logs print the difference (for example 12
    /// stored and 15 returned logs 3), then the totals overwrite the local values and are saved.
    /// </summary>
    void OnActionAwardShare(int hp, int crystalNum)
    {
        PublicUIManager.instance.CloseLoading();
        if (GameArchive.GetGameUser().crystal != crystalNum)
        {
            Debug.Log("OnActionAwardShare.AwardCrystalNum:" + (crystalNum - GameArchive.GetGameUser().crystal));
        }
        if (GameArchive.GetGameUser().HP != hp)
        {
            Debug.Log("OnActionAwardShare.AwardHP:" + (hp - GameArchive.GetGameUser().HP));
        }
        PublicUIManager.instance.ShowAlert(string.Empty, "分享成功");
        GameArchive.GetGameUser().crystal = crystalNum;
        GameArchive.GetGameUser().HP = hp;
        GameArchive.SaveGameUser(null);
        if (healthCrystal != null)
        {
            healthCrystal.UpdateData();
        }
        if (onShareSuccessed != null)
        {
            onShareSuccessed(sharePlatformType);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // On resume with a share still pending, the overlay is closed even if no result has
        // arrived yet.
        if (!pause && isSharing)
        {
            PublicUIManager.instance.CloseLoading();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_awardShare != null)
        {
            action_awardShare.RemoveAllAction();
        }
    }

}
