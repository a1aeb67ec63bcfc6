using JPush;
using UnityEngine;
using UnityEngine.UI;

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
        EngineHost.Scenes["Friend"] = Friend;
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
        // Each badge sits on its button.
        Badge(menu.red_message, menu.btn_message);
        Badge(menu.red_settings, menu.btn_setting);
        Badge(menu.red_luck, menu.btn_luck);
        Badge(menu.red_prize, menu.btn_prize);
        Badge(menu.red_friend, menu.btn_friend);
        Badge(menu.red_news, menu.btn_news);
        Badge(menu.red_pk, menu.btn_pk);
        Badge(menu.red_homework, menu.btn_homework);

        // The island map: three islands, each with the path its chapter flags follow (world
        // positions, from the island's shore up to its top).
        UIIslandManager island = menu.panel_island;
        island.btn_wood.text = "木妖岛";
        island.btn_fire.text = "火妖岛";
        island.btn_ice.text = "冰妖岛";
        Path(island.path_wood, new Vector3(-120, -260, 0), new Vector3(-60, -220, 0), new Vector3(0, -200, 0), new Vector3(60, -170, 0), new Vector3(100, -120, 0));
        Path(island.path_fire, new Vector3(-80, -100, 0), new Vector3(-30, -70, 0), new Vector3(20, -50, 0), new Vector3(60, -20, 0), new Vector3(90, 20, 0));
        Path(island.path_ice, new Vector3(-90, -80, 0), new Vector3(-40, -50, 0), new Vector3(0, -30, 0), new Vector3(40, 0, 0), new Vector3(80, 40, 0));
        root.SetActive(GameArchive.IsLogin());
    }

    static void Friend()
    {
        // The scene data is set before the screen wakes: every panel hidden until its tab is on.
        GameObject root = new GameObject("Friend");
        root.SetActive(false);
        UIFriendManager friend = root.AddComponent<UIFriendManager>();
        // The cell prefabs, kept out of the shown scene.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(root.transform, false);

        friend.btn_back.text = "返回";
        Tabs(root, friend.tog_ranking, "排行榜", friend.tog_friend, "好友", friend.tog_invite, "邀请好友");
        friend.tog_myFriend.transform.SetParent(friend.group_friend.transform, false);
        friend.tog_addFriend.transform.SetParent(friend.group_friend.transform, false);
        Tabs(friend.group_friend, friend.tog_myFriend, "我的好友", friend.tog_addFriend, "添加好友");
        friend.group_friend.SetActive(false);

        UIPanelMyFriend myFriend = friend.panel_myFriend;
        myFriend.btn_seach.text = "搜索";
        Table(myFriend, myFriend.pullToRefresh, Cell<UIMyFriendItem>(prefabs));

        UIPanelAddFriend addFriend = friend.panel_addFriend;
        addFriend.btn_seach.text = "查找";
        UIAddFriend add = Cell<UIAddFriend>(prefabs);
        add.btn_add.text = "加好友";
        Table(addFriend, addFriend.pullToRefresh, add);

        UIPanelShowFriend show = friend.panel_friendShow;
        show.btn_add.text = "加为好友";
        show.btn_close.text = "关闭";

        UIPanelInvite invite = friend.panel_invite;
        invite.btn_weixin.text = "微信";
        invite.btn_qq.text = "QQ";
        invite.txt_share.text = "我在岛上学数学、闯关卡，快来和我一起玩吧！";

        UIRankingManager ranking = friend.panel_ranking;
        Tabs(ranking.gameObject, ranking.tog_point, "积分榜", ranking.tog_animal, "解救动物榜");
        ranking.pointRanking.rankingType = UIRankingItem.RankingType.Point;
        ranking.animalRanking.rankingType = UIRankingItem.RankingType.Animal;
        foreach (UIPanelRanking table in new[] { ranking.pointRanking, ranking.animalRanking })
        {
            UIRankingItem item = Cell<UIRankingItem>(prefabs);
            item.btn_gift.text = "鼓励TA";
            Table(table, table.scrollRect, item);
            table.gameObject.SetActive(false);
        }

        foreach (UIPanel panel in new UIPanel[] { myFriend, addFriend, show, invite, ranking })
        {
            panel.gameObject.SetActive(false);
        }
        root.SetActive(true);
    }

    /// <summary>Toggles of one tab bar, in one group, each with its label.</summary>
    static void Tabs(GameObject bar, params object[] tabs)
    {
        ToggleGroup group = bar.AddComponent<ToggleGroup>();
        for (int i = 0; i < tabs.Length; i += 2)
        {
            ((Toggle)tabs[i]).group = group;
            ((Toggle)tabs[i]).text = (string)tabs[i + 1];
        }
    }

    static T Cell<T>(GameObject prefabs) where T : Component
    {
        GameObject cell = new GameObject(typeof(T).Name);
        cell.transform.SetParent(prefabs.transform, false);
        return cell.AddComponent<T>();
    }

    /// <summary>A table scrolled by its list's scroll view, five rows high.</summary>
    static void Table(UITableView table, ScrollRect scroll, BaseTableViewCell cell)
    {
        table.gridView.scroll = scroll;
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(600, 500);
        table.gridView.cellSize = new Vector2(600, 100);
        table.gridView.cellPrefab = cell;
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
