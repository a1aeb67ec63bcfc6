using UnityEngine;
using UnityEngine.UI;
using Model;

/// <summary>
/// 登录方式选择界面
/// </summary>
public class UILoginManager : UIPanel
{
    /// <summary>
    /// 非IOS登录按钮组
    /// </summary>
    public RectTransform rect_buttonGroup;
    /// <summary>
    /// 家园通行证登录按钮
    /// </summary>
    public Button btn_vellania;
    /// <summary>
    /// QQ登录按钮
    /// </summary>
    public Button btn_qq;
    /// <summary>
    /// 微信登录按钮
    /// </summary>
    public Button btn_wechat;
    /// <summary>
    /// IOS家园通行证登录按钮
    /// </summary>
    public Button btn_vellania_ios;
    /// <summary>
    /// IOS QQ登录按钮
    /// </summary>
    public Button btn_qq_ios;
    /// <summary>
    /// IOS 微信登录按钮
    /// </summary>
    public Button btn_wechat_ios;
    /// <summary>
    /// ios面板:打开选择面板按钮
    /// </summary>
    public Button btn_select;
    /// <summary>
    /// ios面板:关闭选择面板按钮
    /// </summary>
    public Button btn_select_close;
    /// <summary>
    /// Android面板
    /// </summary>
    public GameObject panel_android;
    /// <summary>
    /// Ios面板
    /// </summary>
    public GameObject panel_ios;
    /// <summary>
    /// Ios选择面板
    /// </summary>
    public GameObject panel_select;
    /// <summary>
    /// 游客登录按钮
    /// </summary>
    public Button btn_guest;

    public System.Action onDidLogin;

    protected override void Awake()
    {
        base.Awake();
        // Registered in Awake so the third-party login callback is in place before any button in
        // Start can start a login.
        ThirdLoginManager.onThirdLogin = OnThirdLogin;
        // A login outside the logo scene (whose manager sets its own handler in Start) goes on to
        // the start menu.
        onDidLogin = LevelManager.GotoStartMenu;
    }

    protected override void Start()
    {
        base.Start();
        bool isWeChatInstelled = ShareSDKManager.ssdk.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat);

        if (btn_vellania != null)
        {
            btn_vellania.onClick.AddListener(OnClickVELLANIA);
        }
        if (btn_qq != null)
        {
            btn_qq.onClick.AddListener(OnClickQQ);
        }
        if (btn_wechat != null)
        {
            btn_wechat.onClick.AddListener(OnClickWeChat);
        }

        if (panel_ios != null)
        {
            panel_ios.SetActive(false);
        }
        if (panel_android != null)
        {
            panel_android.SetActive(true);
        }

        // Without WeChat installed, the platform button takes the WeChat button's pivot and
        // position and the WeChat button is hidden, so the layout has no gap.
        if (!isWeChatInstelled && btn_vellania != null && btn_wechat != null)
        {
            RectTransform rect_vellania = (RectTransform)btn_vellania.transform;
            RectTransform rect_wechat = (RectTransform)btn_wechat.transform;
            rect_vellania.pivot = rect_wechat.pivot;
            rect_vellania.anchoredPosition = rect_wechat.anchoredPosition;
            btn_wechat.gameObject.SetActive(false);
        }

        //游客登录
        if (btn_guest != null)
        {
            btn_guest.onClick.AddListener(OnClickGuest);
        }
    }


    void Update()
    {

    }

    #region 第三方登录 家园通行证
    /// <summary>
    /// 家园通行证登录
    /// </summary>
    void OnClickVELLANIA()
    {
        ThirdLoginManager.Logout();
        ThirdLoginManager.Login_Vellania();
    }
    /// <summary>
    /// QQ登录
    /// </summary>
    void OnClickQQ()
    {
        ThirdLoginManager.Logout();
        ThirdLoginManager.Login_QQ();
    }
    /// <summary>
    /// 微信登录
    /// </summary>
    void OnClickWeChat()
    {
        ThirdLoginManager.Logout();
        ThirdLoginManager.Login_WeChat();
    }
    #endregion

    #region 游客登录
    /// <summary>
    /// 游客登录按钮
    /// </summary>
    void OnClickGuest()
    {
        string msg = "亲爱的玩家，您正使用游客模式，此模式下的数据（含付费数据）将在删除游戏或更换设备后清空。为了保障您的虚拟财产及数据安全，建议您使用家园平台/QQ/微信登录！";

        PublicUIManager.instance.alert.SetMessageTextAlignment(TextAnchor.MiddleLeft);
        PublicUIManager.instance.ShowAlert(string.Empty, msg, true, true, LoginGuest, null, "确定", "取消");
    }
    /// <summary>
    /// 游客登录
    /// </summary>
    void LoginGuest()
    {
        // Clears any previous login first, so the guest session does not mix with an earlier
        // account.
        ThirdLoginManager.Logout();
        User user = new User();
        // With no stored guest id, a new guest is created from fixed values; otherwise the stored
        // id signs back in to the same guest.
        if (string.IsNullOrEmpty(GameArchive.GetGuestId()))
        {
            user.openVELLANIA = "FennevikAiMoShu_Ios_Guest_Login";
            user.nickname = "游客";
            user.age = 1;
        }
        else
        {
            user.id = GameArchive.GetGuestId();
        }
        Login(user);
        // openVELLANIA is cleared only after Login has received the user, so the saved record does not
        // keep the marker used to create the guest.
        user.openVELLANIA = string.Empty;
        GameArchive.SaveUser(user);
    }
    #endregion

    private ActionLogin action_login;

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="user"></param>
    public void Login(User user)
    {
        PublicUIManager.instance.ShowLoading();
        // One ActionLogin is built lazily and reused; later calls only change its parameter.
        if (action_login == null)
        {
            action_login = new ActionLogin();
            action_login.onReceive = OnDidLogin;
            action_login.onError = OnLoginError;
            action_login.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }
        action_login.SetParameter(user);
        action_login.Run();
    }
    /// <summary>
    /// 收到用户数据回调
    /// </summary>
    /// <param name="user"></param>
    private void OnDidLogin(User[] user, GameUser[] gameUser)
    {
        PublicUIManager.instance.CloseLoading();
        // An empty result or an unregistered single user both go to phone verification.
        if (user.Length == 0)
        {
            Debug.Log("UILoginManager.OnDidLogin.user.Length == 0");
            LevelManager.GotoPhoneVerifies(true);
        }
        else if (user.Length == 1)
        {
            if (user[0].IsNotRegister())
            {
                Debug.Log("UILoginManager.OnDidLogin.IsNullOrEmpty(user[0].id)");
                LevelManager.GotoPhoneVerifies(true);
                return;
            }
            GameArchive.SaveUser(user[0]);
            GameArchive.SaveGameUser(gameUser[0]);
            // An age of zero or less means the profile is incomplete, so registration comes before
            // onDidLogin.
            if (user[0].age <= 0)
            {
                LevelManager.GotoRegister();
            }
            else
            {
                // After a guest logs in, its id is saved so the next guest login reuses the same
                // account.
                if (GameArchive.GetUser().IsGuest())
                {
                    GameArchive.SaveGuestId(GameArchive.GetUserId());
                }
                if (onDidLogin != null)
                {
                    onDidLogin.Invoke();
                }
            }
        }
        else
        {
            // More than one matching user leaves the choice to the user-selection page.
            LevelManager.GotoSelectUser(user);
        }
    }
    /// <summary>
    /// 登录错误回调
    /// </summary>
    /// <param name="title"></param>
    /// <param name="msg"></param>
    private void OnLoginError(string title, string msg)
    {
        // A failed login drops the stored session and cached data, so no half-logged-in state is
        // left behind.
        GameArchive.Logout();
        GameData.Clear();
        PublicUIManager.instance.CloseLoading();
        // The alert's confirm button returns to the partner page that started the login, chosen by
        // vellaniaAction.
        switch (GameData.vellaniaAction)
        {

            case Vellania.VellaniaAction.NewYearCard:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.BackToNewYearEvent, null, "返回闯年关", "取消");

                break;
            case Vellania.VellaniaAction.AudoLogin:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.BackToAiShangXue, null, "返回《爱上学》", "取消");
                break;
            default:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, null, null, "确定", "取消");
                break;
        }
    }
    /// <summary>
    /// 第三方登录后回调
    /// </summary>
    void OnThirdLogin()
    {
        Login(GameArchive.GetUser());
    }
    /// <summary>
    /// 切换程序后台
    /// </summary>
    /// <param name="pause"></param>
    void OnApplicationPause(bool pause)
    {
        // When the app comes back to the foreground, the loading overlay is closed, since a
        // third-party login may never report back.
        if (!pause)
        {
            PublicUIManager.instance.CloseLoading();
        }
    }
}
