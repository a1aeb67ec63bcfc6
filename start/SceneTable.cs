using JPush;
using UnityEngine;

/// <summary>
/// The scene table: each scene's root objects and the scene data they need, as the scenes held
/// them. The start program and the tests load scenes from it.
/// </summary>
public static class SceneTable
{
    public static void Register()
    {
        EngineHost.Scenes["Logo"] = Logo;
        EngineHost.Scenes["FirstInstall"] = FirstInstall;
        EngineHost.Scenes["StartMenu"] = StartMenu;
    }

    static T Root<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static void Logo()
    {
        // The push service's object lives as long as the game.
        if (JPushUnity.instance == null)
        {
            Object.DontDestroyOnLoad(Root<JPushUnity>("JPushUnity").gameObject);
        }
        // The object carrying the share and partner-app services; on each scene load it asks the
        // partner app for a pending launch (deep link).
        if (GameObject.FindGameObjectWithTag("ShareSDKManager") == null)
        {
            Root<ShareSDKManager>("ShareSDKManager");
        }
        UILogoManager logo = Root<UILogoManager>("Logo");
        // The logo's login panel only serves deep-link logins; it is not shown.
        logo.loginManager.gameObject.SetActive(false);
    }

    static void FirstInstall()
    {
        UIPanelFirstInstall intro = Root<UIPanelFirstInstall>("FirstInstall");
        foreach (GameObject page in new[] { intro.page1_1, intro.page1_2, intro.page1_3, intro.page1_4, intro.page2_1, intro.page2_2, intro.page2_3, intro.page2_4 })
        {
            page.SetActive(false);
        }
        intro.btn_skip.text = "跳过";
        intro.btn_play.text = "进入游戏";
        intro.btn_play.gameObject.SetActive(false);
    }

    static void StartMenu()
    {
        // The login panel is shown while nobody is logged in.
        UILoginManager login = Root<UILoginManager>("Login");
        login.btn_vellania.text = "家园通行证登录";
        login.btn_qq.text = "QQ登录";
        login.btn_wechat.text = "微信登录";
        login.btn_guest.text = "游客登录";
        login.gameObject.SetActive(!GameArchive.IsLogin());
    }
}
