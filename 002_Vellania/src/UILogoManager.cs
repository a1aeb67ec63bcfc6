/*
 * Runs the logo scene: it fades in the canvas, then routes the player by GameData.vellaniaAction,
 * either to a partner event page after checking that the logged-in account is bound to and matches
 * the authorized partner account, or to first-install, chapter loading or the start menu. It takes
 * over loginManager.onDidLogin, so a login started here through LoginVellaniaAccount ends in
 * GotoEventLevel rather than the start menu. A successful account bind continues the same way.
 * Chapter data and binds go through ActionChapterList and ActionAccountBind objects, each created
 * once and reused. loadTime, taken when routing begins, lets the last scene switch wait until
 * about three seconds have passed.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using Model;
using System.Collections.Generic;

/// <summary>
/// Logo场景管理
/// </summary>
public class UILogoManager : MonoBehaviour
{

    /// <summary>
    /// 登录界面
    /// </summary>
    public UILoginManager loginManager;
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Unity runs this Start as a coroutine, so the waits below delay routing without blocking the
    /// frame.
    /// </summary>
    IEnumerator Start()
    {
        // Fades the canvas alpha to 1 over 2 seconds while the routing below goes on in parallel.
        canvasGroup.DOFade(1, 2);

        // Replaces the handler UILoginManager.Awake assigned; Unity calls Awake on active scene
        // objects before any Start, so this assignment wins.
        loginManager.onDidLogin = OnDidLogin;
        PublicUIManager.instance.Play();
        yield return new WaitForSeconds(0.2f);
        // loadTime is taken after the 0.2 s wait, and the three-second minimum used by
        // GotoStartMenu is measured from here.
        loadTime = Time.unscaledTime;

        // The four partner-page actions share one branch and AudoLogin and Store share another;
        // the two branches differ in their waits and in where the alert's cancel button returns.
        switch (GameData.vellaniaAction)
        {
            case Vellania.VellaniaAction.NewYearCard:
            case Vellania.VellaniaAction.WaitSaveAnimal:
            case Vellania.VellaniaAction.FindFriend:
            case Vellania.VellaniaAction.PK:
                #region open scene step#1.3 start to open by from vellania scene
                // 1.3 M03 home 首页 -》点击跳转带参数（享主页）.   isLogin yes ->绑定爱上学账号  is   ->登录/注册/绑定爱上学 账号.
                if (GameArchive.IsLogin())
                {
                    // Going straight to the event page needs both a partner binding and a match
                    // between the saved openVELLANIA and the authorized partner openId; otherwise
                    // an alert offers to log in or bind instead.
                    if (GameArchive.GetUser().IsBindVellania())
                    {
                        if (GameArchive.GetUser().openVELLANIA.Equals(GameArchive.GetAiShangXueAuthorizeUser().openId))
                        {
                            yield return new WaitForSeconds(2);
                            GotoEventLevel(GameData.vellaniaAction);
                        }
                        else
                        {
                            PublicUIManager.instance.ShowAlert("温馨提示", "爱魔数账号与爱上学账号不一致。进入新年活动，请使用爱上学账号登录或注册。", true, true, LoginVellaniaAccount, LevelManager.BackToNewYearEvent, "登录或注册", "返回闯年关");
                        }
                    }
                    else
                    {
                        PublicUIManager.instance.ShowAlert("温馨提示", "爱魔数还没绑定爱上学账号。是否绑定？", true, true, BindingVellaniaAccount, LevelManager.BackToNewYearEvent, "绑定 账号 ", "返回闯年关");
                    }
                }
                else
                {
                    // Not logged in: after a 2 s wait, the authorized partner account is used
                    // directly to log in.
                    yield return new WaitForSeconds(2);
                    LoginVellaniaAccount();
                }
                #endregion
                break;
            case Vellania.VellaniaAction.AudoLogin:
            case Vellania.VellaniaAction.Store:
                #region open scene step#1.5&#1.6 start to open by area scene
                //1.5 爱魔数》愚人节》吐槽神。 isLogin yes ->绑定爱上学账号  is   ->登录/注册/绑定爱上学 账号.
                //1.6 通用二级商店 -》爱上学支付. isLogin yes ->绑定爱上学账号  is-> 跳转商店详情  no   ->登录/注册/绑定爱上学 账号.
                if (GameArchive.IsLogin())
                {

                    if (GameArchive.GetUser().IsBindVellania())
                    {
                        if (GameArchive.GetUser().openVELLANIA.Equals(GameArchive.GetAiShangXueAuthorizeUser().openId))
                        {

                            GotoEventLevel(GameData.vellaniaAction);
                        }
                        else
                        {
                            PublicUIManager.instance.ShowAlert("温馨提示", "爱魔数账号与爱上学账号不一致。请使用爱上学账号登录或注册。", true, true, LoginVellaniaAccount, LevelManager.BackToAiShangXue, "登录或注册", "返回《爱上学》");
                        }
                    }
                    else
                    {
                        PublicUIManager.instance.ShowAlert("温馨提示", "爱魔数还没绑定爱上学账号。是否绑定？", true, true, BindingVellaniaAccount, LevelManager.BackToAiShangXue, "绑定 账号 ", "返回《爱上学》");
                    }
                }
                else
                {
                    // This branch waits only one frame before logging in with the partner account.
                    yield return new WaitForEndOfFrame();
                    LoginVellaniaAccount();
                }
                #endregion
                break;
            default:
                // Runs as a separate coroutine, so this Start finishes at once while the check
                // waits.
                StartCoroutine(CheckAndGotoStartMenu());
                break;
        }
    }

    /// <summary>
    /// Maps an action to its destination; AudoLogin and any action not listed fall to the default,
    /// which starts the chapter chain from Ice and so ends at the start menu.
    /// </summary>
    private void GotoEventLevel(Vellania.VellaniaAction action)
    {
        switch (action)
        {
            case Vellania.VellaniaAction.NewYearCard:
                LevelManager.GotoLoading2017NewYear();
                break;
            case Vellania.VellaniaAction.WaitSaveAnimal:
                LevelManager.GotoPage(LevelPage.RecruitLearning);
                break;
            case Vellania.VellaniaAction.FindFriend:
                LevelManager.GotoPage(LevelPage.RecruitFriend);
                break;
            case Vellania.VellaniaAction.PK:
                LevelManager.GotoPKInfo();
                break;
            case Vellania.VellaniaAction.Store:
                // Store opens the start menu on its details page for the store type saved in
                // GameData.storeType.
                LevelManager.GotoStartMenu(LevelPage.DetailsPage, GameData.storeType);
                break;
            default:
                RequestChapterList(IslandType.Ice);
                break;
        }
    }

    /// <summary>
    /// First install is checked before login state; a logged-in player skips the fixed 3 s wait
    /// because the chapter chain pads itself to three seconds through loadTime.
    /// </summary>
    IEnumerator CheckAndGotoStartMenu()
    {
        if (GameArchive.IsFirstInstal())
        {
            yield return new WaitForSeconds(3);
            LevelManager.GotoFirstInstall();
        }
        else if (GameArchive.IsLogin())
        {
            RequestChapterList(IslandType.Ice);
        }
        else
        {
            yield return new WaitForSeconds(3);
            LevelManager.GotoStartMenu();
        }
    }

    float loadTime;

    void Update()
    {
    }
    #region 章节数据Action
    /// <summary>
    /// One instance serves every island request; its islandId tells OnActionChapterList which list
    /// a reply fills.
    /// </summary>
    ActionChapterList action_chapterList;

    /// <summary>
    /// 请求获取章节数据
    /// </summary>
    /// <param name="islandId"></param>
    private void RequestChapterList(IslandType islandId)
    {
        // Callbacks are bound only when the action is first created; later calls just change the
        // parameter and run again.
        if (action_chapterList == null)
        {
            action_chapterList = new ActionChapterList();
            action_chapterList.onError = PublicUIManager.instance.OnActionError;
            action_chapterList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_chapterList.onReceive = OnActionChapterList;
            action_chapterList.onNotLogin = OnNotLogin;
        }
        action_chapterList.SetParameter(islandId);
        action_chapterList.Run();
    }
    /// <summary>
    /// 请求章节数据回调
    /// </summary>
    /// <param name="chapters"></param>
    private void OnActionChapterList(Chapter[] chapters)
    {
        // Loading is chained Ice, then Wood, then Fire, each request sent from the previous reply;
        // only the Fire reply opens the start menu. Learn is stored but starts no next request.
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
                Debug.Log(Time.unscaledTime + "  :  " + loadTime);
                // Waits out the rest of three seconds since loadTime: a Fire reply 1.2 s after
                // loadTime waits 1.8 s, and one after 4 s gives 3 - 4 = -1, clamped to 0.
                StartCoroutine(GotoStartMenu(Mathf.Clamp(3 - (Time.unscaledTime - loadTime), 0, 3)));
                break;
        }
    }

    /// <summary>
    /// 获取章节数据时未登录
    /// </summary>
    /// <param name="msg"></param>
    void OnNotLogin(string msg)
    {
        // A not-logged-in reply clears the archive and game data, then goes to the start menu with
        // the same three-second padding.
        GameArchive.Logout();
        GameData.Clear();
        StartCoroutine(GotoStartMenu(Mathf.Clamp(3 - (Time.unscaledTime - loadTime), 0, 3)));
    }
    #endregion
    IEnumerator GotoStartMenu(float t)
    {
        Debug.Log("LoadChapterTime:" + t);
        yield return new WaitForSeconds(t);
        LevelManager.GotoStartMenu();
    }

    /// <summary>
    /// 直接登录
    /// </summary>
    void LoginVellaniaAccount()
    {
        // Ends any current third-party session, then saves the user converted from the partner
        // authorization before logging in with it, so OnDidLogin here leads to GotoEventLevel.
        if (GameArchive.IsLogin())
        {
            ThirdLoginManager.Logout();
        }
        User user = GameArchive.GetAiShangXueAuthorizeUser().ChangeToUser();
        GameArchive.SaveUser(user);
        loginManager.Login(user);
    }
    /// <summary>
    /// 用户信息更新后回调
    /// </summary>
    void OnDidLogin()
    {
        GotoEventLevel(GameData.vellaniaAction);
    }

    void BindingVellaniaAccount()
    {
        // Binds the authorized partner account's openId and nickname to the current user.
        RequestAccountBind(GameArchive.GetAiShangXueAuthorizeUser().openId, GameArchive.GetAiShangXueAuthorizeUser().nickname, BindType.Vellania);
    }

    #region Action


    ActionAccountBind action_accountBind;
    /// <summary>
    /// 请求账户绑定
    /// </summary>
    /// <param name="openId"></param>
    /// <param name="nickname"></param>
    /// <param name="type"></param>
    private void RequestAccountBind(string openId, string nickname, BindType type)
    {
        PublicUIManager.instance.ShowLoading();
        if (action_accountBind == null)
        {
            action_accountBind = new ActionAccountBind();
            action_accountBind.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_accountBind.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_accountBind.onError = OnActionAccountBindError;
            action_accountBind.onReceive = OnActionAccountBind;
        }
        action_accountBind.SetParameter(openId, nickname, type);
        action_accountBind.Run();
    }
    /// <summary>
    /// 账号绑定回调
    /// </summary>
    private void OnActionAccountBind()
    {
        PublicUIManager.instance.CloseLoading();
        // On success the partner openId and nickname are written into the archived user before
        // continuing the same way as a finished login.
        GameArchive.GetUser().openVELLANIA = GameArchive.GetAiShangXueAuthorizeUser().openId;
        GameArchive.GetUser().vellaniaNickname = GameArchive.GetAiShangXueAuthorizeUser().nickname;
        GameArchive.SaveUser(null);
        OnDidLogin();
    }
    /// <summary>
    /// 账号绑定失败
    /// </summary>
    /// <param name="msg"></param>
    private void OnActionAccountBindError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        // The confirm button's target follows the action: None, Authorize and Share go to the
        // start menu, AudoLogin returns to the partner app, and every other action returns to the
        // new-year event.
        switch (GameData.vellaniaAction)
        {

            case Vellania.VellaniaAction.None:
            case Vellania.VellaniaAction.Authorize:
            case Vellania.VellaniaAction.Share:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.GotoStartMenu, null, "确定", "取消");
                break;
            case Vellania.VellaniaAction.AudoLogin:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.BackToAiShangXue, null, "返回《爱上学》", "取消");

                break;
            default:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.BackToNewYearEvent, null, "返回闯年关", "取消");
                break;
        }
    }
    #endregion
    /// <summary>
    /// Removes the callbacks of both reused actions, if created, when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (action_accountBind != null)
        {
            action_accountBind.RemoveAllAction();
        }
        if (action_chapterList != null)
        {
            action_chapterList.RemoveAllAction();
        }
    }
}
