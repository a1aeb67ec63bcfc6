/*
 * Links the current user to a Vellania, WeChat or QQ account and then updates the user's profile.
 * A subclass button calls one of the Bind methods, which shows loading and starts platform
 * authorization. OnThirdLoginResult then fetches the third-party user info, and
 * OnGetUserInfoResultHandler writes the open id and nickname onto the user and sends the bind
 * request. OnActionAccountBind merges profile fields and may send an update request, whose crystal
 * rewards OnActionUpdateUser credits. Subclasses draw the account state in SetAccount and react to
 * a finished update in OnUpdateUser, and the bindUser field and the single reused bind action
 * carry state between these callbacks in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Text;
using Model;
using MiniJson;
using cn.sharesdk.unity3d;

public abstract class UIPanelAccountBindBase : UIPanel
{
    public User user;
    public Button btn_vellania;
    public Button btn_wechat;
    public Button btn_qq;

    /// <summary>
    /// Becomes true after a successful bind or profile update, before SetAccount or OnUpdateUser
    /// runs; nothing here resets it.
    /// </summary>
    protected bool isEdit;

    /// <summary>
    /// Profile of the third-party account being bound. OnGetUserInfoResultHandler builds it and
    /// OnActionAccountBind reads it to fill the user's fields, and it is cleared at the start of
    /// each user-info result.
    /// </summary>
    private VellaniaUser bindUser;
    /// <summary>
    /// Created on the first bind and reused; its type tells the success and error handlers which
    /// platform the current request was for.
    /// </summary>
    private ActionAccountBind action_accountBind;
    private ActionUpdateUser action_updateUser;

    protected override void Start()
    {
        base.Start();
        btn_vellania.onClick.AddListener(OnClickVellania);
        btn_wechat.onClick.AddListener(OnClickWeChat);
        btn_qq.onClick.AddListener(OnClickQQ);
    }

    /// <summary>
    /// A null user falls back to the archived one. Show() runs before the field is assigned, and
    /// SetAccount runs after, so it sees the new user.
    /// </summary>
    public virtual void Show(User user)
    {
        if (user == null)
        {
            user = GameArchive.GetUser();
        }
        Show();
        this.user = user;
        SetAccount();
    }

    protected abstract void SetAccount();
    protected abstract void OnClickVellania();
    protected abstract void OnClickWeChat();
    protected abstract void OnClickQQ();

    protected void BindVellania()
    {
        PublicUIManager.instance.ShowLoading();
        Debug.Log("Bind_Vellania");
        // Vellania authorization reports back through the same handler as ShareSDK, so one result path
        // serves all three platforms.
        ShareSDKManager.vellaniaApi.Authorize(OnThirdLoginResult);
    }

    protected void BindWeChat()
    {
        PublicUIManager.instance.ShowLoading();
        Debug.Log("Bind_WeChat");
        // The handler is assigned before Authorize so that success, failure or cancel all reach
        // OnThirdLoginResult.
        ShareSDKManager.ssdk.authHandler = OnThirdLoginResult;
        ShareSDKManager.ssdk.Authorize(PlatformType.WeChat);
    }

    protected void BindQQ()
    {
        PublicUIManager.instance.ShowLoading();
        Debug.Log("Bind_QQ");
        // When offline, a failure result is built by hand and passed to OnThirdLoginResult, which
        // turns its error_desc into the alert text just as for a real failure.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Hashtable hash = new Hashtable();
            hash.Add("request", "vellania/authorize");
            hash.Add("error_msg", "可能因网络原因暂时未成功获取数据");
            hash.Add("error_desc", "可能因网络原因暂时未成功获取数据");
            hash.Add("error_code", -1);
            OnThirdLoginResult(0, ResponseState.Fail, PlatformType.QQ, hash);
            return;
        }
        // QQ skips the separate authorize step and asks for user info directly, so its result goes
        // straight to OnGetUserInfoResultHandler.
        ShareSDKManager.ssdk.showUserHandler = OnGetUserInfoResultHandler;
        ShareSDKManager.ssdk.GetUserInfo(PlatformType.QQ);
    }

    void OnThirdLoginResult(int ret, ResponseState state, PlatformType type, Hashtable hash)
    {
        string title = string.Empty;
        string msg = string.Empty;
        // The loading shown by the Bind method is closed first; on success it is reopened for the
        // user-info fetch.
        PublicUIManager.instance.CloseLoading();
        
        if (state == ResponseState.Success)
        {
            PublicUIManager.instance.ShowLoading();
            // For Vellania a nonzero ret means the authorize result already carries the user info, so
            // the second fetch is skipped.
            if (type == PlatformType.Vellania && System.Convert.ToBoolean(ret))
            {
                OnGetUserInfoResultHandler(ret, state, type, hash);
            }
            else
            {
                this.GetUserInfo(type);
            }
        }
        else if (state == ResponseState.Fail)
        {
            // A failure uses the platform's error_desc when the hash has one and a fixed failure
            // text otherwise; any state other than success or failure is treated as a cancel.
            Debug.Log("EditPlayerInfo: " + MiniJSON.jsonEncode(hash));
            if (hash != null && hash.Contains("error_desc"))
            {
                msg = string.Format("{0},请重新绑定.", hash["error_desc"]);
            }
            else
            {
                msg = "获取授权失败,请重新绑定.";
            }
        }
        else
        {
            msg = "你取消了绑定.";
        }
        // Only failure and cancel raise an alert; on success the flow continues without one into
        // the user-info fetch.
        if (state != ResponseState.Success && !string.IsNullOrEmpty(msg))
        {
            PublicUIManager.instance.ShowAlert(title, msg, true, false, null, null, "确定", "取消");
        }
    }

    /// <summary>
    /// Resuming the app (pause false) closes the loading overlay whether or not a bind or update
    /// request is still pending.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(!pause)
            PublicUIManager.instance.CloseLoading();
    }

    /// <summary>
    /// 获取信息.
    /// </summary>
    /// <param name="type">类型.</param>
    void GetUserInfo(PlatformType type)
    {
        PublicUIManager.instance.ShowLoading();
        // Vellania has its own user-info call; every other platform goes through ShareSDK, with
        // the handler set before the call.
        if (type == PlatformType.Vellania)
        {
            ShareSDKManager.vellaniaApi.GetUserInfo(OnGetUserInfoResultHandler);
        }
        else
        {
            ShareSDKManager.ssdk.showUserHandler = OnGetUserInfoResultHandler;
            ShareSDKManager.ssdk.GetUserInfo(type);
        }
    }

    void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Cleared first, so a failed or unlisted result leaves no profile from an earlier bind
        // behind.
        bindUser = null;
        PublicUIManager.instance.CloseLoading();
        // On success, platform types not listed below fall through without binding or alerting;
        // only the loading overlay has been closed.
        if (state == ResponseState.Success)
        {
            switch (type)
            {
                case PlatformType.QZone:
                case PlatformType.QQ:
                    Model.ThirdUser qqUser = JsonUtils.ParseQQUser(result);
                    // The QQ open id comes from the stored authorization info; the user-info
                    // result is read for the nickname.
                    qqUser.openId = JsonUtils.ParseQQUserId(ShareSDKManager.ssdk.GetAuthInfo(type));
                    bindUser = new VellaniaUser();
                    // The user's open id and nickname are set before the server confirms the bind;
                    // OnActionAccountBindError empties them again if the request fails. For QQ and
                    // WeChat, bindUser gets only open id and nickname, and its other fields keep
                    // what a new VellaniaUser holds.
                    user.openQQ = bindUser.openId = qqUser.openId;
                    user.qqNickname = bindUser.nickname = qqUser.nickname;
                    RequestAccountBind(bindUser.openId, bindUser.nickname, BindType.QQ);
                    break;
                case PlatformType.WeChat:
                case PlatformType.WeChatMoments:
                case PlatformType.WeChatFavorite:
                    bindUser = new VellaniaUser();
                    var weChatUser = JsonUtils.ParseWeChatUser(result);
                    user.openWeChat = bindUser.openId = weChatUser.openId;
                    user.wechatNickname = bindUser.nickname = weChatUser.nickname;
                    RequestAccountBind(bindUser.openId, bindUser.nickname, BindType.WeChat);
                    break;
                case PlatformType.Vellania:
                    // A Vellania result is parsed into a full profile, which OnActionAccountBind
                    // later reads for age, school, class and phone.
                    bindUser = JsonUtils.ParseVellaniaUser(result);
                    user.openVELLANIA = bindUser.openId;
                    user.vellaniaNickname = bindUser.nickname;
                    RequestAccountBind(bindUser.openId, bindUser.nickname, BindType.Vellania);
                    break;
            }
        }
        if (state != ResponseState.Success)
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "获取授权失败。", true, false, null, null, "确定", "取消");
        }
    }

    void RequestAccountBind(string openId, string nickname, BindType type)
    {
        PublicUIManager.instance.ShowLoading();
        // The action and its callbacks are built once; each call only replaces the parameters,
        // including the type the result handlers later read.
        if (action_accountBind == null)
        {
            action_accountBind = new ActionAccountBind();
            action_accountBind.onError = OnActionAccountBindError;
            action_accountBind.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_accountBind.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_accountBind.onReceive = OnActionAccountBind;
        }
        action_accountBind.SetParameter(openId, nickname, type);
        action_accountBind.Run();
    }

    void OnActionAccountBind()
    {
        // The guest id is cleared and the user saved before any merge, so the bound state is kept
        // locally even if the later update request fails.
        GameArchive.ClearGuestId();
        PublicUIManager.instance.CloseLoading();

        isEdit = true;
        SetAccount();
        GameArchive.SaveUser(user);
        // A guest nickname is replaced wholesale with the bound account's profile; for Vellania,
        // school, class and phone are filled only where empty or invalid.
        if (user.nickname.StartsWith("游客"))
        {
            // A guest takes the bound account's nickname and sex outright, but the avatar only
            // when the user has none. For Vellania, age is also copied without a check here.
            user.nickname = bindUser.nickname;
            user.sex = bindUser.sex;
            if (string.IsNullOrEmpty(user.avatarUrl))
            {
                user.avatarUrl = bindUser.avatarUrl;
            }
            if (action_accountBind.type == BindType.Vellania)
            {
                user.age = bindUser.age;
                if (string.IsNullOrEmpty(user.school))
                {
                    user.school = bindUser.kindergarten;
                }
                if (string.IsNullOrEmpty(user.className))
                {
                    user.className = bindUser.className;
                }
                if (!RegexTool.CheckPhone(user.phoneNumber) && RegexTool.CheckPhone(bindUser.phone))
                {
                    user.phoneNumber = bindUser.phone;
                }
            }
            RequestUpdateUser(user);
        }
        else if (action_accountBind.type == BindType.Vellania)
        {
            // A non-guest Vellania bind keeps the user's nickname. Age is copied only when
            // negative, and the phone only when the current one fails the check and the bound one
            // passes it.
            user.sex = bindUser.sex;
            if (string.IsNullOrEmpty(user.avatarUrl))
            {
                user.avatarUrl = bindUser.avatarUrl;
            }
            if (user.age < 0)
            {
                user.age = bindUser.age;
            }
            if (string.IsNullOrEmpty(user.school))
            {
                user.school = bindUser.kindergarten;
            }
            if (string.IsNullOrEmpty(user.className))
            {
                user.className = bindUser.className;
            }
            if (!RegexTool.CheckPhone(user.phoneNumber) && RegexTool.CheckPhone(bindUser.phone))
            {
                user.phoneNumber = bindUser.phone;
            }
            RequestUpdateUser(user);
        }
        else if (user.phoneVerified == false)
        {
            // A non-guest QQ or WeChat bind sends no update; it only sends a user whose phone is
            // unverified to phone verification.
            LevelManager.GotoPhoneVerifies(false);
        }
    }

    void OnActionAccountBindError(string title, string msg)
    {
        // After the shared error handling, the fields written early for the failed platform are
        // emptied, and SetAccount redraws the unbound state.
        PublicUIManager.instance.OnActionError(title, msg);
        switch (action_accountBind.type)
        {
            case BindType.Vellania:
                user.openVELLANIA = string.Empty;
                user.vellaniaNickname = string.Empty;
                break;
            case BindType.QQ:
                user.openQQ = string.Empty;
                user.qqNickname = string.Empty;
                break;
            case BindType.WeChat:
                user.openWeChat = string.Empty;
                user.wechatNickname = string.Empty;
                break;
        }
        Debug.Log("OnActionAccountBindError: Vellania:" + user.openVELLANIA + " , " + user.vellaniaNickname
            + " QQ:" + user.openQQ + " , " + user.qqNickname
            + " WeChat:" + user.openWeChat + " , " + user.wechatNickname);
        SetAccount();
    }

    /// <summary>
    /// 请求修改用户信息.
    /// </summary>
    /// <param name="user">User.</param>
    protected void RequestUpdateUser(User user)
    {
        // Built once and reused like the bind action; errors go straight to the shared handler, so
        // nothing is rolled back here.
        PublicUIManager.instance.ShowLoading();
        if (action_updateUser == null)
        {
            action_updateUser = new ActionUpdateUser();
            action_updateUser.onError = PublicUIManager.instance.OnActionError;
            action_updateUser.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_updateUser.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_updateUser.onReceive = OnActionUpdateUser;
        }
        action_updateUser.SetParameter(user);
        action_updateUser.Run();
        // Runs after Run has been called and copies this panel's user age onto the passed user.
        // When the passed user is the field itself, as in both calls in this class, this changes
        // nothing.
        user.age = this.user.age;
    }

    void OnActionUpdateUser(RewardInfo info)
    {
        PublicUIManager.instance.CloseLoading();
        StringBuilder sb = new StringBuilder();
        // Each reward field above zero adds to the total and one line of text. For example, avatar
        // 10 and phone 20 give rewardNum 30 and two lines.
        int rewardNum = 0;
        if (info.avatar > 0)
        {
            rewardNum += info.avatar;
            sb.AppendLine(string.Format("设置头像，奖励你{0}水晶。", info.avatar));
        }
        if (info.nickname > 0)
        {
            rewardNum += info.nickname;
            sb.AppendLine(string.Format("完善昵称，奖励你{0}水晶。", info.nickname));
        }
        if (info.school > 0)
        {
            rewardNum += info.school;
            sb.AppendLine(string.Format("完善学校信息，奖励你{0}水晶。", info.school));
        }
        if (info.className > 0)
        {
            rewardNum += info.className;
            sb.AppendLine(string.Format("完善班级信息，奖励你{0}水晶。", info.className));
        }
        if (info.email > 0)
        {
            rewardNum += info.email;
            sb.AppendLine(string.Format("完善邮箱信息，奖励你{0}水晶。", info.email));
        }
        if (info.phone > 0)
        {
            rewardNum += info.phone;
            sb.AppendLine(string.Format("完善手机信息，奖励你{0}水晶。", info.phone));
        }
        if (info.credential > 0)
        {
            rewardNum += info.credential;
            sb.AppendLine(string.Format("完善实名认证，奖励你{0}水晶。", info.credential));
        }
        // Crystals are credited and saved locally only when something was earned. The last
        // character is cut from the text to drop the end of the final AppendLine's line break.
        if (rewardNum > 0)
        {
            GameArchive.GetGameUser().crystal += rewardNum;
            GameArchive.SaveGameUser(null);
            string message = sb.ToString();
            PublicUIManager.instance.ShowCrystalAlert(string.Empty, message.Substring(0, message.Length - 1),
                rewardNum, true, null, "确定", false, null, "取消");
        }
        // The user is saved whether or not a reward came, and OnUpdateUser lets the subclass react
        // last.
        GameArchive.SaveUser(user);
        isEdit = true;
        this.OnUpdateUser();
    }

    protected abstract void OnUpdateUser();
}
