/*
 * Drives the main menu. Each time it is enabled, it hides all badges and requests unread counts
 * from the server. When the wood chapter list is empty, it loads all four islands' chapter lists
 * from the local database, then refreshes Ice, Wood and Fire from the server one after another.
 * The default island appears when the Fire list arrives, or at once when the lists were already
 * filled. On start it wires the buttons to scenes and panels, requests the check-in list and draws
 * badges from the cached unread counts. Those counts are replaced by each home-tips reply and
 * raised by check-in prizes.
 */
using Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIPanelMainMenu : UIPanel
{
    public UIIslandManager panel_island;
    public UIHealthCrystalManager healthCrystalManager;
    public Button btn_logo, btn_message, btn_setting, btn_homework, btn_learn, btn_level, btn_pk, btn_luck, btn_prize, btn_friend, btn_feedback, btn_news;
    public UIMarquee ui_marquee;
    public UIPanelFeedback panel_feedback;
    public UIRedPoint red_message, red_settings, red_luck, red_prize, red_friend, red_news, red_pk, red_homework;
    public UIPanelSettings panel_settings;
    public UIPanelDaily panel_daily;

    private ActionHomeTips action_homeTips;
    private ActionChapterList action_chapterList;
    private ActionCheckInList action_checkInList;
    /// <summary>
    /// Badges are hidden first and redrawn by ShowReadPoint when the home-tips reply arrives.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        this.red_message.Hide();
        this.red_settings.Hide();
        this.red_luck.Hide();
        this.red_prize.Hide();
        this.red_friend.Hide();
        this.red_news.Hide();
        this.red_pk.Hide();
        this.red_homework.Hide();
        this.panel_island.userPhoto.Show();
        RequestHomeTips();
        // An empty wood list marks chapters as not yet loaded. Local data fills every list first;
        // the loading overlay stays up until the server chain reaches Fire.
        if (GameData.chapterWoodList.Count == 0)
        {
            PublicUIManager.instance.ShowLoading();
            GameData.chapterLearnList.Clear();
            GameData.chapterLearnList.AddRange(GameDB.GetChapterArray(IslandType.Learn));
            GameData.chapterIceList.Clear();
            GameData.chapterIceList.AddRange(GameDB.GetChapterArray(IslandType.Ice));
            GameData.chapterWoodList.Clear();
            GameData.chapterWoodList.AddRange(GameDB.GetChapterArray(IslandType.Wood));
            GameData.chapterFireList.Clear();
            GameData.chapterFireList.AddRange(GameDB.GetChapterArray(IslandType.Fire));
            RequestChapterList(IslandType.Ice);
        }
        else
        {
            panel_island.SetDefaultIsland();
        }
        Debug.Log("IsSetAlias:" + GameArchive.IsSetAlias());
        Debug.Log("isJpushLogin:" + GameData.isJpushLogin);
        // The push alias is set only when the archive has none and push login is flagged.
        if (!GameArchive.IsSetAlias() && GameData.isJpushLogin)
        {
            JPush.JPushUnity.instance.SetJPushAlias();
        }
    }
    protected override void Start()
    {
        base.Start();
        btn_level.onClick.AddListener(OnClickGotoLevel);
        btn_learn.onClick.AddListener(LevelManager.GotoLearn);
        btn_pk.onClick.AddListener(OnClickPK);

        btn_friend.onClick.AddListener(LevelManager.GotoFriend);
        btn_message.onClick.AddListener(LevelManager.GotoMessage);
        btn_prize.onClick.AddListener(LevelManager.GotoAnimals);
        btn_news.onClick.AddListener(LevelManager.GotoNews);
        btn_luck.onClick.AddListener(LevelManager.GotoLottery);
        btn_homework.onClick.AddListener(LevelManager.GotoHomeWork);
        btn_feedback.onClick.AddListener(panel_feedback.Show);

        btn_logo.onClick.AddListener(LevelManager.GotoFirstInstall);
        btn_setting.onClick.AddListener(panel_settings.Show);
        // A check-in's prize raises the menu's badges; the check-in panel opens until today is checked in.
        panel_daily.onCheckedPrize = OnCheckedPrize;
        RequestCheckInList();
        //显示红点
        ShowReadPoint(GameData.unreadCount);
    }
    void Update()
    {
    }

    /// <summary>
    /// Only when unread counts exist and isLearn is set does this pick an island: Wood until it is
    /// finished, then Fire until it is finished, then Ice. Otherwise it goes to the learn scene.
    /// </summary>
    private void OnClickGotoLevel()
    {
        if ((GameData.unreadCount != null) && GameData.unreadCount.isLearn)
        {
            bool isWoodFinished = GameData.IsWoodFinished(false);
            bool isFireFinished = GameData.IsFireFinished(false);
            if (!isWoodFinished)
            {
                LevelManager.GotoWood();
            }
            else if (isWoodFinished && !isFireFinished)
            {
                LevelManager.GotoFire();
            }
            else
            {
                LevelManager.GotoIce();
            }
        }
        else
        {
            LevelManager.GotoLearn();
        }
    }

    private void OnClickPK()
    {
        LevelManager.GotoPKInfo();
    }

    /// <summary>
    /// A Crystal prize is added to the lottery badge count and an Animal prize to the prize badge
    /// count; other prize kinds change no badge.
    /// </summary>
    public void OnCheckedPrize(PropItem item)
    {
        if (item.item == Prop.Crystal)
        {
            GameData.unreadCount.lotteryCount += item.num;
            SetRedPoint(red_luck, GameData.unreadCount.lotteryCount, false);
        }
        else if (item.item == Prop.Animal)
        {
            GameData.unreadCount.animalCount += item.num;
            SetRedPoint(red_prize, GameData.unreadCount.animalCount, false);
        }
    }

    #region  Request
    private void RequestHomeTips()
    {
        if (action_homeTips == null)
        {
            action_homeTips = new ActionHomeTips();
            action_homeTips.onError = PublicUIManager.instance.OnActionError;
            action_homeTips.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_homeTips.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_homeTips.onReceive = OnActionHomeTips;
        }
        action_homeTips.Run();
    }
    /// <summary>
    /// In an audit build, the reported version is replaced with auditVersion before the counts are
    /// cached and drawn.
    /// </summary>
    private void OnActionHomeTips(UnreadCount unreadCount)
    {
        if (GameData.isAuditVersion)
            unreadCount.version = GameData.auditVersion;
        GameData.unreadCount = unreadCount;
        ShowReadPoint(GameData.unreadCount);
    }


    private void RequestCheckInList()
    {
        if (action_checkInList == null)
        {
            action_checkInList = new ActionCheckInList();
            action_checkInList.onError = PublicUIManager.instance.OnActionError;
            action_checkInList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_checkInList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_checkInList.onReceive = OnActionCheckInList;
        }
        action_checkInList.Run();
    }

    /// <summary>
    /// The check-in panel opens only when today is not yet checked in.
    /// </summary>
    private void OnActionCheckInList(DailyReward[] rewards, int days, bool isCheckIn)
    {
        if (!isCheckIn)
        {
            panel_daily.SetDailyAwards(rewards, days);
            panel_daily.Show();
        }
    }

    /// <summary>
    /// The single action is reused. islandId is stored on it so the reply handler can read which
    /// island the chapters belong to.
    /// </summary>
    private void RequestChapterList(IslandType islandId)
    {
        if (action_chapterList == null)
        {
            action_chapterList = new ActionChapterList();
            action_chapterList.onReceive = OnActionChapterList;
            action_chapterList.onError = PublicUIManager.instance.OnActionError;
            action_chapterList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_chapterList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }
        action_chapterList.SetParameter(islandId);
        action_chapterList.Run();
    }

    /// <summary>
    /// Each island's reply requests the next one in the order Ice, Wood, Fire. Learn is only
    /// stored, and only Fire closes the loading overlay and shows the island.
    /// </summary>
    private void OnActionChapterList(Chapter[] chapters)
    {
        switch (action_chapterList.islandId)
        {
            case IslandType.Learn:
                GameData.chapterLearnList.Clear();
                GameData.chapterLearnList.AddRange(chapters);
                break;
            case IslandType.Ice:
                GameData.chapterIceList.Clear();
                GameData.chapterIceList.AddRange(chapters);
                RequestChapterList(IslandType.Wood);
                break;
            case IslandType.Wood:
                GameData.chapterWoodList.Clear();
                GameData.chapterWoodList.AddRange(chapters);
                RequestChapterList(IslandType.Fire);
                break;
            case IslandType.Fire:
                GameData.chapterFireList.Clear();
                GameData.chapterFireList.AddRange(chapters);
                PublicUIManager.instance.CloseLoading();
                panel_island.SetDefaultIsland();
                break;
        }
    }
    #endregion
    /// <summary>
    /// Counts of 0 or below hide the badge. Otherwise isOnlyPoint shows a bare dot and false shows
    /// the number; for example, 3 shows "3".
    /// </summary>
    private void SetRedPoint(UIRedPoint point, int count, bool isOnlyPoint)
    {
        if (count > 0)
        {
            if (isOnlyPoint)
            {
                point.ShowOnlyPoint();
            }
            else
            {
                point.ShowText(count.ToString());
            }
        }
        else
        {
            point.Hide();
        }
    }
    /// <summary>
    /// Messages, settings, news, PK and homework show dots only, while lottery and prize show
    /// numbers. The PK dot sums history and invitee counts.
    /// </summary>
    private void ShowReadPoint(UnreadCount unreadCount)
    {
        SetRedPoint(red_message, unreadCount.msgCount, true);
        SetRedPoint(red_settings, unreadCount.VersionCompare(), true);
        SetRedPoint(red_luck, unreadCount.lotteryCount, false);
        SetRedPoint(red_prize, unreadCount.animalCount, false);
        SetRedPoint(red_news, unreadCount.newsCount, true);
        SetRedPoint(red_pk, unreadCount.pkHistoryCount + unreadCount.pkInviteeCount, true);
        SetRedPoint(red_homework, unreadCount.homeWorkCount, true);
    }

    /// <summary>
    /// Unity reports destroyed objects as null, so the island panel is touched only while it still
    /// exists.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        if (panel_island != null)
        {
            this.panel_island.userPhoto.Close();
            this.panel_island.SetIslandInteractable(null);
        }
    }

    /// <summary>
    /// Calls RemoveAllAction on each of the three request actions that was created.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_homeTips != null)
        {
            action_homeTips.RemoveAllAction();
        }
        if (action_chapterList != null)
        {
            action_chapterList.RemoveAllAction();
        }
        if (action_checkInList != null)
        {
            action_checkInList.RemoveAllAction();
        }
    }
}
