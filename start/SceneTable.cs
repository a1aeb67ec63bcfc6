using JPush;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene table: each scene's root objects and the scene data they need, as the scenes held
/// them. The start program and the tests load scenes from it.
/// </summary>
public static partial class SceneTable
{
    public static void Register()
    {
        EngineHost.Scenes["Logo"] = Logo;
        EngineHost.Scenes["FirstInstall"] = FirstInstall;
        EngineHost.Scenes["StartMenu"] = StartMenu;
        EngineHost.Scenes["Register"] = RegisterScene;
        EngineHost.Scenes["Loading"] = Loading;
        EngineHost.Scenes["CardGame"] = CardGame;
        EngineHost.Scenes["Learn"] = LearnScene;
        EngineHost.Scenes["PlayerInfo"] = PlayerInfo;
        EngineHost.Scenes["Message"] = MessageScene;
        EngineHost.Scenes["Friend"] = FriendScene;
        EngineHost.Scenes["Lottery"] = LotteryScene;
        EngineHost.Scenes["Animals"] = AnimalsScene;
        EngineHost.Scenes["Island"] = IslandScene;
        EngineHost.Scenes["PKInfo"] = PKInfoScene;
        EngineHost.Scenes["HomeWork"] = HomeWorkScene;
        EngineHost.Scenes["News"] = NewsScene;
        EngineHost.Scenes["IslandEvent"] = IslandEventScene;
        EngineHost.Scenes["Loading2017NewYear"] = Loading2017NewYear;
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

        // The main menu is shown once a player is logged in. Its scene data is set before it
        // wakes, as the scene held it: the island map and the menu panel side by side, the map
        // first, so it has woken (every island locked) before the menu puts the front island up.
        GameObject root = new GameObject("MainMenu");
        root.SetActive(false);
        GameObject panel = new GameObject("MenuPanel");
        panel.transform.SetParent(root.transform, false);
        UIPanelMainMenu menu = panel.AddComponent<UIPanelMainMenu>();
        menu.panel_island.transform.SetParent(root.transform, false);
        menu.panel_island.transform.SetAsFirstSibling();
        menu.btn_logo.text = "游戏介绍";
        menu.btn_learn.text = "学魔数";
        menu.btn_level.text = "闯关";
        menu.btn_pk.text = "PK";
        menu.btn_friend.text = "好友";
        menu.btn_message.text = "消息";
        menu.btn_prize.text = "解救动物";
        menu.btn_news.text = "新闻";
        menu.btn_luck.text = "抽奖";
        menu.btn_homework.text = "作业";
        menu.btn_setting.text = "设置";
        menu.btn_feedback.text = "反馈";
        // The feedback panel opens over the menu from its button.
        menu.panel_feedback.btn_submit.text = "提交";
        menu.panel_feedback.btn_close.text = "关闭";
        menu.panel_feedback.gameObject.SetActive(false);
        // Each badge sits on its button.
        Badge(menu.red_message, menu.btn_message);
        Badge(menu.red_settings, menu.btn_setting);
        Badge(menu.red_luck, menu.btn_luck);
        Badge(menu.red_prize, menu.btn_prize);
        Badge(menu.red_friend, menu.btn_friend);
        Badge(menu.red_news, menu.btn_news);
        Badge(menu.red_pk, menu.btn_pk);
        Badge(menu.red_homework, menu.btn_homework);

        // The settings panel (with its about page) and the check-in panel, hidden until opened.
        UIPanelSettings settings = menu.panel_settings;
        settings.btn_about.text = "关于";
        settings.btn_checkUpdate.text = "检查更新";
        settings.btn_cleanCache.text = "清除缓存";
        settings.btn_close.text = "关闭";
        settings.btn_logout.gameObject.SetActive(false);
        settings.tog_music.text = "音乐";
        settings.tog_sound.text = "音效";
        settings.tog_autoDownload.text = "WiFi下自动下载";
        settings.panel_about.btn_close.text = "返回";
        settings.panel_about.gameObject.AddComponent<About>().btn_check.text = "检查新版本";
        // Five quick taps on the about page's version open the diagnostics log.
        UILogItem logItem = settings.panel_about.txt_version.gameObject.AddComponent<UILogItem>();
        logItem.panel_log = Root<UIPanelLog>("Log");
        logItem.panel_log.transform.SetParent(settings.panel_about.transform, false);
        logItem.panel_log.btn_close.text = "关闭日志";
        logItem.panel_log.gameObject.SetActive(false);
        settings.panel_about.gameObject.SetActive(false);
        settings.gameObject.SetActive(false);
        UIPanelDaily daily = menu.panel_daily;
        daily.btn_close.text = "关闭";
        daily.items = new UIDaily[7];
        for (int i = 0; i < daily.items.Length; i++)
        {
            daily.items[i] = new GameObject("Day" + (i + 1)).AddComponent<UIDaily>();
            daily.items[i].transform.SetParent(daily.transform, false);
            daily.items[i].btn_checkIn.text = "签到";
            daily.items[i].txt_sign.text = "已签到";
        }
        daily.gameObject.SetActive(false);

        // The island map: three islands, each with the path its chapter flags follow (world
        // positions, from the island's shore up to its top).
        UIIslandManager island = menu.panel_island;
        island.btn_wood.text = "木妖岛";
        island.btn_fire.text = "火妖岛";
        island.btn_ice.text = "冰妖岛";
        island.btn_photo.text = "我的资料";
        Path(island.path_wood, new Vector3(-120, -260, 0), new Vector3(-60, -220, 0), new Vector3(0, -200, 0), new Vector3(60, -170, 0), new Vector3(100, -120, 0));
        Path(island.path_fire, new Vector3(-80, -100, 0), new Vector3(-30, -70, 0), new Vector3(20, -50, 0), new Vector3(60, -20, 0), new Vector3(90, 20, 0));
        Path(island.path_ice, new Vector3(-90, -80, 0), new Vector3(-40, -50, 0), new Vector3(0, -30, 0), new Vector3(40, 0, 0), new Vector3(80, 40, 0));
        root.SetActive(GameArchive.IsLogin());
    }

    static void RegisterScene()
    {
        // The sign-up scene: one panel per step; the manager shows the one its intent asks for.
        UIRegisterManager register = Root<UIRegisterManager>("Register");

        // Sex: boy and girl in one group, the girl chosen as the scene opens.
        UIPanelSelectSex sex = register.panel_sex;
        ToggleGroup sexGroup = sex.gameObject.AddComponent<ToggleGroup>();
        sex.tog_boy.text = "男孩";
        sex.tog_girl.text = "女孩";
        sex.tog_girl.isOn = true;
        sex.tog_boy.group = sexGroup;
        sex.tog_girl.group = sexGroup;
        sex.btn_next.text = "下一步";

        // Age: a toggle for each age from 3 to 12 (its id is the age), none chosen yet.
        UIPanelSelectAge age = register.panel_age;
        for (int years = 3; years <= 12; years++)
        {
            GameObject item = new GameObject("Age" + years);
            item.transform.SetParent(age.toggleGroup.transform, false);
            Toggle toggle = item.AddComponent<Toggle>();
            toggle.id = years;
            toggle.text = years + "岁";
            toggle.group = age.toggleGroup;
        }
        age.btn_next.text = "下一步";

        // Nickname and photo: the photo plugin answers the object by its name.
        UIPanelCreateNickname name = register.panel_name;
        name.takePhoto.gameObject.name = com.unity3d.player.UnityPlayerActivity.CallbackObject;
        name.takePhoto.btn_openPhoto.text = "相册";
        name.takePhoto.btn_openCamera.text = "拍照";
        name.btn_next.text = "下一步";

        // Phone: the code button's label is the text the panel counts down in.
        UIPanelPhoneVerifies phone = register.panel_phone;
        phone.txt_captchaBtnName.transform.SetParent(phone.btn_captcha.transform, false);
        phone.btn_submit.text = "提交";
        phone.btn_ignore.text = "跳过";

        // Linked accounts: a list of rows, one account each.
        UIPanelSelectUser user = register.panel_user;
        ((RectTransform)user.gridView.scroll.transform).sizeDelta = new Vector2(600, 400);
        user.gridView.cellSize = new Vector2(600, 100);
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject row = new GameObject("UserItem");
        row.transform.SetParent(prefabs.transform, false);
        user.gridView.cellPrefab = row.AddComponent<UISelectUserItem>();
        user.btn_change.text = "更换手机号";
        user.btn_ok.text = "登录";

        // Real name: the document types follow the blank first option (see CredentialType).
        UIPanelCredentialVerifies credential = register.panel_credential;
        credential.btn_submit.text = "提交";
        credential.btn_ignore.text = "跳过";

        register.panel_success.btn_start.text = "开始游戏";
    }

    static void Badge(UIRedPoint point, UnityEngine.UI.Button button)
    {
        point.transform.SetParent(button.transform, false);
    }

    static void Path(DG.Tweening.DOTweenPath path, Vector3 start, params Vector3[] waypoints)
    {
        path.transform.position = start;
        path.waypoints.AddRange(waypoints);
    }
}
