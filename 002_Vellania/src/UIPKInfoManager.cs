/*
 * Runs the friend-challenge scene: it wires callbacks from the challenge list, detail, result,
 * card-level, store and share panels to handlers here. Those handlers call pkAPI and route each
 * reply back into the panels. Awake reads the incoming Intent to choose the first page: a
 * challenge detail or result fetched by id, a list tab, or friend selection. Starting or resuming
 * a challenge always goes through RequestCheckCardStatus. That method is guarded by isCheckState
 * until a status reply, an error or a lack-of-crystal or lack-of-health event arrives, and only a
 * successful reply leaves the scene for the loading level. Panel navigation relies on the base
 * Scene's panel stack.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPKInfoManager : Scene
{
    public PKAPI pkAPI;
    public const string KEY_PK_DETAIL = "PKDetail";
    public UIPKListManager panel_pkList;
    public UIPanel panel_addFriend;
    public UIAddFriendController addFriendController;
    public UIPanelShowFriend panel_showFriend;
    public UIPanelSelectPKCardLevel panel_selectPKCardLevel;
    public UIStoreManager panel_store;
    public UIPanelPKDetail panel_pkDetail;
    public UIPanelPKResult panel_pkResult;
    public UIPanelShare panel_share;

    #region Awake/Start

    protected override void Awake()
    {
        base.Awake();
        // These pkAPI events clear isCheckState, so a challenge can be started again after the
        // store prompt.
        pkAPI.onLackCrystal += OnLackCrystal;
        pkAPI.onLackHealth += OnLackHealth;
        PublicUIManager.instance.onClickEscape += OnClickEscape;
        onLastBack = LevelManager.GotoStartMenu;

        panel_pkList.onStartPK = RequestCheckCardStatus;
        panel_pkList.onClickUpdateStatus = RequestUpdatePKStatus;
        panel_pkList.onClickAgain = OnClickAgain;
        panel_pkList.onClickUser = ShowUserInfo;
        panel_pkList.onClickShow = ShowPKResult;

        // Fills the four buttons of the empty-record panel: add friend, choose a friend, reload
        // friends and random challenge.
        panel_pkList.panel_noRecord.SetAction(ShowPanelAddFriend, ShowPanelSelectFriend, RefreshFriend, RandomPK);

        panel_pkList.panel_selectFriendPK.onClickSeachFriend = RequestGetMyFriend;
        panel_pkList.panel_selectFriendPK.onClickLaunchPK = ShowPanelSelectPKCardLevel;
        panel_pkList.panel_selectFriendPK.onClickShowUserInfo = ShowUserInfo;

        panel_selectPKCardLevel.onClickSelectCardLevel = RequestLaunchPKorRandomPK;
        panel_selectPKCardLevel.btn_back.onClick.AddListener(OnClickBack);

        addFriendController.onClickCell = OnClickAddFriendCell;

        // LoadMyFriend pushes every friend list, local or from the server, to the friend-selection
        // panel through this delegate.
        onReceiveGetMyFriend += panel_pkList.panel_selectFriendPK.OnReceiveGetMyFriend;

        panel_pkDetail.onClickUser = ShowUserInfo;
        panel_pkDetail.onClickContinue = RequestCheckCardStatus;
        panel_pkDetail.onClickAgain = OnClickAgain;
        panel_pkDetail.onClickShow = ShowPKResult;
        panel_pkDetail.onClickUpdateStatus = RequestUpdatePKStatus;
        panel_pkDetail.SetCloseAction(OnClosePKDetail);

        panel_pkResult.onClickShare = OnClickShare;
        panel_pkResult.btn_back.onClick.AddListener(OnClickBack);

        panel_store.onBuyedIOSProduct = OnBuyedIOSProduct;

        // With no Intent, page stays None and the default branch opens friend selection. The id
        // defaults to 0 when the extra is absent.
        Intent intent = GetIntent();
        LevelPage page = LevelPage.None;
        int pkId = 0;
        if (null != intent)
        {
            pkId = intent.GetIntExtra(KEY_PK_DETAIL, 0);
            page = intent.page;
        }
        switch (page)
        {
            case LevelPage.PKDetail:
                RequestGetPKInfoDetail(pkId, false);
                break;
            case LevelPage.PKResult:
                RequestGetPKInfoDetail(pkId, true);
                break;
            case LevelPage.MyLaunch:
                isFirstLoadFriend = false;
                ShowPanelPKList(PKType.SelectFriend);
                break;
            case LevelPage.MyReceive:
                isFirstLoadFriend = false;
                ShowPanelPKList(PKType.Invitee);
                break;
            default:
                isFirstLoadFriend = false;
                ShowPanelSelectFriend();
                break;
        }
    }

    private void OnBuyedIOSProduct(string productId)
    {
        // The crystal count is the fourth dot-separated segment of the product id, so "a.b.c.60"
        // yields 60. An id with fewer segments, or a non-integer fourth segment, throws from the
        // index or from int.Parse.
        int crystal = int.Parse(productId.Split('.')[3]);
        PublicUIManager.instance.ShowAlert(string.Empty, string.Format("恭喜您，获得了{0}个水晶。", crystal), true, false, null, null, "确定", "取消");

    }

    private void OnShowStore()
    {
        panel_store.Show();
    }

    private void OnClosePKDetail()
    {
        Debug.LogWarning("OnClosePKDetail");
        // The panel on top of the stack is hidden, normally the detail panel pushed by
        // ShowPanelPKDetail. If the stack is empty, the detail panel is hidden directly.
        if (panelStack.Count > 0)
        {
            UIPanel panel = panelStack.Pop();
            panel.SetActive(false);
        }
        else
        {
            panel_pkDetail.SetActive(false);
        }
        ShowPanelSelectFriend();
    }

    protected override void OnClickBack()
    {
        // Pop returning false means nothing is left to go back to, so the scene itself is left,
        // toward the event page when the challenge came from it. Nothing is popped while the store
        // is open.
        if (!panel_store.activeSelf && !Pop())
        {
            if (GameData.vellaniaAction == Vellania.VellaniaAction.PK)
            {
                LevelManager.BackToNewYearEvent();
            }
            else
            {
                LevelManager.GotoStartMenu();
            }
        }
        else
        {
            // An open store is closed first and the panels under it stay as they are, so one back
            // press only dismisses the store.
            if (panel_store.activeSelf)
            {
                panel_store.Hide();
                return;
            }
            // Reached only after Pop succeeded, so Peek works on the panel now on top of the
            // stack.
            Peek(true);
        }
    }

    private void OnClickShare(Model.PKInfo info)
    {
        // Reuses the image held by the result panel; the message input is hidden, so only the
        // image and the challenge message are shared.
        panel_share.ShowImageOnly(panel_pkResult.tex_shareImage);
        panel_share.ipt_message.SetActive(false);
        panel_share.Show();
        panel_share.SetSharePKMessage();
    }

    #endregion

    #region 设置主界面

    private void ShowPanelPKList(PKType type)
    {
        PushAndHideCurrent(panel_pkList);
        // friendCount is whatever the last LoadMyFriend stored, 0 before any friend list has
        // arrived.
        StartCoroutine(panel_pkList.WaitShowPKType(type, friendCount));
    }

    private void ShowPanelSelectFriend()
    {
        // Pushes the list only when it is not already showing, so returning from the detail panel
        // does not stack it twice.
        if (!panel_pkList.activeSelf)
        {
            PushAndHideCurrent(panel_pkList);
        }
        StartCoroutine(panel_pkList.WaitShowSelectFriend());
    }

    private void ShowPanelAddFriend()
    {
        PushAndHideCurrent(panel_addFriend);
    }

    private void RefreshFriend()
    {
        isTest = false;
        RequestGetMyFriend();
    }

    private void RandomPK()
    {
        // Opens card-level selection without SetSelectUser, so the user passed back for the
        // selection is the one the panel already holds. RequestLaunchPKorRandomPK treats a null
        // user as a random challenge.
        PushAndHideCurrent(panel_selectPKCardLevel);
    }

    private void ShowPanelUserInfo()
    {
        panel_showFriend.Show();
    }

    private void ShowUserInfo(User user, GameUser gameUser)
    {
        panel_showFriend.SetModel(user, gameUser);
        ShowPanelUserInfo();
    }

    private void OnClickAddFriendCell(User user, GameUser gameUser, int type)
    {
        panel_showFriend.SetModel(user, gameUser, type, true);
        ShowPanelUserInfo();
    }

    private void ShowPanelSelectPKCardLevel(User user)
    {
        PushAndHideCurrent(panel_selectPKCardLevel);
        panel_selectPKCardLevel.SetSelectUser(user);
    }

    private void ShowPanelPKDetail(PKInfo pkInfo)
    {
        PushAndHideCurrent(panel_pkDetail);
        // The panel's mode comes from the local user's role in this challenge, worked out by
        // GetPKType from the saved user id.
        panel_pkDetail.SetModel(pkInfo, pkInfo.GetPKType(GameArchive.GetUserId()));
    }

    private void ShowPanelPKResult(PKInfo info)
    {
        PushAndHideCurrent(panel_pkResult);
        panel_pkResult.SetResult(info);
    }

    private void ShowPKResult(PKInfo info)
    {
        AnswerRecord record = info.GetAnswerRecord(GameArchive.GetUserId());
        // A positive point score in the local user's answer record means the result can be drawn
        // from this info. Otherwise the full detail is fetched and shown as a result when it
        // arrives.
        if (record.point > 0)
        {
            ShowPanelPKResult(info);
        }
        else
        {
            RequestGetPKInfoDetail(info.id, true);
        }
        // Marks the result read only once a real outcome exists, skipping the Default and Error
        // states.
        if (!info.isResultRead && info.resultStatus != PKResultStatus.Default && info.resultStatus != PKResultStatus.Error)
        {
            Debug.Log("ShowPKResult.RequestUpdatePKStatus");
            RequestUpdatePKStatus(info);
        }
    }
    #endregion



    private void OnClickAgain(PKInfo info)
    {
        // The opponent is whichever side is not the local user. If the local user is the invitee,
        // the rematch goes to the sponsor, otherwise to the invitee.
        bool receive = info.inviteeUser.id.Equals(GameArchive.GetUserId());
        ShowPanelSelectPKCardLevel(receive ? info.sponsorUser : info.inviteeUser);
        if (!info.isResultRead)
        {
            RequestUpdatePKStatus(info);
        }
    }

    #region 接口

    /// <summary>
    /// 加载我的好友
    /// </summary>
    private void RequestGetMyFriend(string seach = "")
    {
        List<User> users = null;
        List<GameUser> gameUsers = null;

        // Without a search term, the cached local list is shown at once, before the server
        // replies. A search, or test mode, skips the cache and leaves users null.
        if (!isTest && string.IsNullOrEmpty(seach))
        {
            GameDB.GetFullUserList(out users, out gameUsers);
            LoadMyFriend(users.ToArray(), gameUsers.ToArray());
        }

        // The loading overlay is shown only when nothing local could be displayed.
        // OnReceiveGetMyFriend closes it in every case.
        if (null == users || users.Count == 0)
        {
            PublicUIManager.instance.ShowLoading();
        }

        pkAPI.RequestGetMyFriend(seach, 2, OnReceiveGetMyFriend);
    }

    private void LoadMyFriend(User[] user, GameUser[] gameUser)
    {
        friendCount = user.Length;
        panel_pkList.SetFriendCount(friendCount);
        if (onReceiveGetMyFriend != null)
        {
            onReceiveGetMyFriend(user, gameUser);
        }
    }

    private void OnReceiveGetMyFriend(User[] user, GameUser[] gameUser)
    {
        PublicUIManager.instance.CloseLoading();
        // While isTest is set, the server reply is replaced by empty arrays, so the empty-friend
        // state can be shown.
        if (isTest)
        {
            user = new User[0];
            gameUser = new GameUser[0];
        }
        if (user.Length > 0 && isFirstLoadFriend)
        {
            isFirstLoadFriend = false;
        }
        LoadMyFriend(user, gameUser);
    }

    private System.Action<User[], GameUser[]> onReceiveGetMyFriend;
    private int friendCount = 0;
    /// <summary>
    /// Read by OnReceiveGetMyFriend and cleared there once a non-empty friend list arrives.
    /// </summary>
    private bool isFirstLoadFriend = false;


    /// <summary>
    /// 邀请好友进行PK | 随机PK
    /// </summary>
    private void RequestLaunchPKorRandomPK(User user, int cardLevel)
    {
        PublicUIManager.instance.ShowLoading();
        if (null == user)
        {
            pkAPI.RequestRandomPK(cardLevel, OnReceiveLaunchPK);
        }
        else
        {
            pkAPI.RequestLaunchPK(user.id, cardLevel, OnReceiveLaunchPK);
        }
    }

    /// <summary>
    /// 成功后发起的PK，进入检查卡牌状态
    /// </summary>
    private void OnReceiveLaunchPK(PKInfo pkInfo)
    {
        RequestCheckCardStatus(pkInfo);
    }

    /// <summary>
    /// Blocks a second card-status request while one is pending. Repeated taps on continue or start
    /// therefore send only one request.
    /// </summary>
    private bool isCheckState = false;

    /// <summary>
    /// 检查卡牌状态
    /// </summary>
    private void RequestCheckCardStatus(PKInfo pkInfo)
    {
        if (isCheckState)
        {
            return;
        }
        isCheckState = true;
        // The challenge is stored globally and the card kept in selectCard, because
        // OnCheckCardStatus only receives numbers and needs both.
        GameData.currentPKInfo = pkInfo;
        selectCard = pkInfo.card;
        pkAPI.RequestCheckCardStatus(pkInfo.card.id, OnCheckCardStatus, OnCheckCardStatusError);
    }

    private void OnLackCrystal(string title, string msg)
    {
        isCheckState = false;
        panel_store.OnLackCrystal(title, msg);
    }

    private void OnLackHealth(string title, string msg)
    {
        isCheckState = false;
        panel_store.OnLackHealth(title, msg);
    }

    private Model.CardBaseInfo selectCard;

    private void OnCheckCardStatus(int hp, int crystalNum, int crystalPrice, int hpPrice)
    {
        PublicUIManager.instance.CloseLoading();
        // The server values for health and crystals overwrite and save the local game user before
        // the scene is left.
        GameArchive.GetGameUser().HP = hp;
        GameArchive.GetGameUser().crystal = crystalNum;
        GameArchive.SaveGameUser();
        // Marks the next level as a challenge and clears chapter and card-list state, so the
        // loading scene does not reuse a story chapter.
        GameData.currentIsland = Model.IslandType.APK;
        GameData.currentChapter = null;
        GameData.cardList = null;
        isCheckState = false;
        // The prices from the reply are written onto the card handed to the loading level:
        // crystalPrice becomes price and hpPrice becomes hp.
        selectCard.price = crystalPrice;
        selectCard.hp = hpPrice;
        LevelManager.GotoLoading(selectCard);
    }

    private void OnCheckCardStatusError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.OnActionError(title, msg);
        isCheckState = false;
    }

    /// <summary>
    /// 修改PK状态，进入PK
    /// </summary>
    private void RequestUpdatePKStatus(PKInfo pkInfo, PKStatus status)
    {
        PublicUIManager.instance.ShowLoading();
        pkAPI.RequestUpdatePKStatus(pkInfo, status, OnUpdatePKStatus);
    }

    /// <summary>
    /// 打开状态
    /// </summary>
    private void RequestUpdatePKStatus(PKInfo pkInfo)
    {
        PublicUIManager.instance.ShowLoading();
        // The reply goes straight to the list panel, with no follow-up navigation.
        pkAPI.RequestUpdatePKStatus(pkInfo, panel_pkList.OnUpdatePKInfo);
    }

    private void OnUpdatePKStatus(PKInfo pkInfo)
    {
        Debug.Log("OnUpdatePKStatus");
        PublicUIManager.instance.CloseLoading();
        panel_pkList.OnUpdatePKInfo(pkInfo);
        // An accepted (continuing) challenge goes straight to the card check; a rejected one closes its
        // open detail panel.
        if (pkInfo.status == PKStatus.continuing)
        {
            RequestCheckCardStatus(pkInfo);
        }
        else if (pkInfo.status == PKStatus.ignore)
        {
            if (panel_pkDetail.activeSelf)
            {
                OnClosePKDetail();
            }
        }
    }

    /// <summary>
    /// 根据ID获取PK详细信息
    /// </summary>
    /// <param name="pkId">Pk identifier.</param>
    private void RequestGetPKInfoDetail(int pkId, bool isShowResult)
    {
        PublicUIManager.instance.ShowLoading();
        // The flag is kept in a field because the reply callback only gets the PKInfo. The reply
        // uses whatever value the latest request stored.
        this.isShowResult = isShowResult;
        pkAPI.RequestGetPKInfoDetail(pkId, OnGetPKInfoDetail);
    }

    private bool isShowResult = false;

    private void OnGetPKInfoDetail(PKInfo pkInfo)
    {
        PublicUIManager.instance.CloseLoading();
        // The list is refreshed with the new data before either panel opens.
        panel_pkList.OnUpdatePKInfo(pkInfo);
        if (isShowResult)
        {
            ShowPanelPKResult(pkInfo);
        }
        else
        {
            ShowPanelPKDetail(pkInfo);
        }
    }

    #endregion

    private bool isTest = false;

    #region Unity Event


    private void OnClickEscape()
    {
        // Escape closes the topmost overlay first, checking share, then user info, then the list's
        // wait panel. Only when none is open does it act as a back press.
        if (panel_share.activeSelf)
        {
            panel_share.btn_close.onClick.Invoke();
        }
        else if (panel_showFriend.activeSelf)
        {
            panel_showFriend.btn_close.onClick.Invoke();
        }
        else if (panel_pkList.activeSelf && panel_pkList.panel_wait.activeSelf)
        {
            panel_pkList.panel_wait.btn_close.onClick.Invoke();
        }
        else
        {
            OnClickBack();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes from the shared UI manager, which outlives this scene, so it will not call
        // into a destroyed object.
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
    }
    #endregion
}
