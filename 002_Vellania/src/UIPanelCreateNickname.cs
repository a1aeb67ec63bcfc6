/*
 * Panel where a new user confirms a nickname and can set an avatar photo. Init fills in the photo,
 * an age line and the stored nickname from the archived user. A taken photo is kept and uploaded
 * at once. On success, the user's avatar URL and texture are updated and any reward crystals are
 * added. Next passes the trimmed nickname to onCreateNickName.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelCreateNickname : UIPanel
{


    public InputField inp_nickname;
    public Text txt_age;

    public TakePhotoManager takePhoto;
    public UIUserPhoto userPhoto;

    public Button btn_next;

    public System.Action<string> onCreateNickName;

    Texture2D avatar;
    ActionUploadAvatar action_uploadAvatar;

    protected override void Start()
    {
        base.Start();

        takePhoto.onTakePhoto = this.OnSetUserHead;

        btn_next.onClick.AddListener(OnClickNext);
    }

    #region UpdateHead

    public void OnSetUserHead(Texture2D tex, byte[] data)
    {
        avatar = tex;

        RequestUploadAvatar(data);
    }

    #endregion


    public void Init()
    {
        userPhoto.LoadUserPhoto(GameArchive.GetUser());

        // Age is clamped to 3–100 before display. For example, a stored 120 shows as 100 using the
        // 100-and-over format, and a stored 1 shows as 3.
        int age = Mathf.Clamp(GameArchive.GetUser().age, 3, 100);
        if (age >= 100)
        {
            txt_age.text = string.Format("{0}岁及以上", age);
        }
        else
        {
            txt_age.text = string.Format("我{0}岁啦！", age);
        }

        inp_nickname.text = GameArchive.GetUser().nickname;
    }

    void OnClickNext()
    {
        string name = inp_nickname.text.Trim();
        // Names made only of whitespace are turned away with an alert after trimming.
        if (string.IsNullOrEmpty(name))
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "昵称不能为空。");
            return;
        }

        if (onCreateNickName != null)
        {
            onCreateNickName(name);
        }

    }

    void RequestUploadAvatar(byte[] data)
    {
        PublicUIManager.instance.ShowLoading();
        // The upload action is created once and reused; its callbacks are wired only when it is
        // created.
        if (action_uploadAvatar == null)
        {
            action_uploadAvatar = new ActionUploadAvatar();

            action_uploadAvatar.onError = PublicUIManager.instance.OnActionError;
            action_uploadAvatar.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_uploadAvatar.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_uploadAvatar.onReceive = OnActionUpdateAvatar;
        }
        action_uploadAvatar.SetParameter(data);
        action_uploadAvatar.Run();
    }

    void OnActionUpdateAvatar(string photoUrl, int avatarReward)
    {
        GameArchive.GetUser().avatarUrl = photoUrl;
        // avatar is the texture stored by OnSetUserHead when the photo was taken.
        GameArchive.GetUser().avatar = avatar;
        // Crystals are added only for a positive reward.
        if (avatarReward > 0)
        {
            GameArchive.GetGameUser().crystal += avatarReward;
        }

        PublicUIManager.instance.CloseLoading();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The action is created only on the first upload, so it can still be null here.
        if (action_uploadAvatar != null)
        {
            action_uploadAvatar.RemoveAllAction();
        }
    }
}
