/*
 * Drives third-party sign-in through QQ, WeChat and the Vellania API, and merges the returned
 * profile into the locally saved User. Each Login_ method shows the loading overlay and starts a
 * request with a static handler attached. QQ asks for the profile directly. WeChat and Vellania
 * authorize first, and OnThirdLoginResult then requests the profile. OnGetUserInfoResultHandler is
 * where every profile lands: it logs out if the stored open id for that platform differs, fills
 * local fields that are still empty, saves the user and raises onThirdLogin. Logout cancels the
 * QQ, QZone, WeChat and Vellania authorizations and then wipes the archive and GameData.
 */
using System.Collections;
using UnityEngine;
using cn.sharesdk.unity3d;
using MiniJson;
using Model;

public class ThirdLoginManager : MonoBehaviour
{
	/// <summary>
	/// Raised only after a successful profile fetch, once GameArchive.SaveUser has run. Failures
	/// and cancels never raise it.
	/// </summary>
	public static System.Action onThirdLogin;

    public static void Login_QQ()
    {
        PublicUIManager.instance.ShowLoading();
        Debug.Log("Login_QQ");
        // With no network the SDK is not called. A synthetic failure Hashtable goes through the
        // same profile handler instead, so the user gets its normal failure alert built from
        // error_msg and the overlay is closed there.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            Hashtable result = new Hashtable();
            result.Add("request", "vellania/authorize");
            result.Add("error_msg","可能因网络原因暂时未成功获取数据");
            result.Add("error_desc", "可能因网络原因暂时未成功获取数据");
            result.Add("error_code", -1);
            OnGetUserInfoResultHandler(0, ResponseState.Fail, PlatformType.QQZone, result);
            return;
        }
        // The handler is a field on the shared ssdk object, so it is set right before the request.
        // GetUserInfo(type) sets the same field for the other platforms.
        ShareSDKManager.ssdk.showUserHandler = OnGetUserInfoResultHandler;
        ShareSDKManager.ssdk.GetUserInfo(PlatformType.QQZone);
    }

    public static void Login_WeChat()
    {
        PublicUIManager.instance.ShowLoading();
        Debug.Log("Login_WeChat");
        // WeChat's authorize result arrives in OnThirdLoginResult, which then asks for the profile
        // as a second step.
        ShareSDKManager.ssdk.authHandler = OnThirdLoginResult;
        ShareSDKManager.ssdk.Authorize(PlatformType.WeChat);
    }

    public static void Login_Vellania()
    {
        PublicUIManager.instance.ShowLoading();
        Debug.Log("Login_Vellania");
        // The Vellania API takes its callback as an argument instead of through a shared handler
        // field.
        ShareSDKManager.vellaniaApi.Authorize(OnThirdLoginResult);
    }

    /// <summary>
    /// Handles the authorize step. The overlay is closed first and reopened only when a second
    /// profile request follows. On Fail the alert shows error_desc or a generic text. Every state
    /// other than Success and Fail is treated as a user cancel. The alert title stays empty in all
    /// cases.
    /// </summary>
    static void OnThirdLoginResult(int ret, ResponseState state, PlatformType type, Hashtable hash)
    {
        string title = string.Empty;
        string msg = string.Empty;

        PublicUIManager.instance.CloseLoading();

        if (state == ResponseState.Success)
        {
            // For Vellania a nonzero ret on success means the authorize result already carries the
            // profile, so no second request is made.
            if (type == PlatformType.Vellania && System.Convert.ToBoolean(ret))
            {
                OnGetUserInfoResultHandler(ret, state, type, hash);
            }
            else
            {
                PublicUIManager.instance.ShowLoading();
                GetUserInfo(type);
            }
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("ThirdLoginManager:LoginFail:"+MiniJSON.jsonEncode(hash));
            if(hash != null && hash.Contains("error_desc"))
            {
                msg = string.Format("{0},请重新登陆.", hash["error_desc"]);
            }else
            {
                msg = "获取授权失败,请重新登陆.";
            }
        }else
        {
            msg = "你取消了登陆.";
        }
        // Both non-success branches always set a non-empty msg, so this condition only limits the
        // alert to failures and cancels.
        if (state != ResponseState.Success && !string.IsNullOrEmpty(msg))
        {
            PublicUIManager.instance.ShowAlert(title, msg);
        }
    }

    /// <summary>
    /// 在线登陆
    /// </summary>
    static void GetUserInfo(PlatformType type)
    {
        if(type == PlatformType.Vellania)
        {
            ShareSDKManager.vellaniaApi.GetUserInfo(OnGetUserInfoResultHandler);
        }else
        {
            ShareSDKManager.ssdk.showUserHandler = OnGetUserInfoResultHandler;
            ShareSDKManager.ssdk.GetUserInfo(type);    
        }
        
    }

    /// <summary>
    /// 获取用户信息代理
    /// </summary>
    static void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.Log(type.ToString()+"->UserInfo: " + MiniJSON.jsonEncode(result));
        switch (state)
        {
            case ResponseState.Success:
                User user = GameArchive.GetUser();
                switch (type)
                {
                    case PlatformType.QQZone:
                    case PlatformType.QZone:
                        ThirdUser qqUser = JsonUtils.ParseQQUser(result);
                        // For QQ the open id is read from the stored auth info, not from the
                        // profile result.
                        qqUser.openId = JsonUtils.ParseQQUserId(ShareSDKManager.ssdk.GetAuthInfo(type));

                        // Example: stored openQQ "A" and new id "B" trigger Logout and a reload,
                        // and openQQ becomes "B". An empty stored id causes no logout.
                        if(!string.IsNullOrEmpty(user.openQQ) && !qqUser.openId.Equals(user.openQQ))
                        {
                            Logout();
                            user = GameArchive.GetUser();
                        }
                        user.openQQ = qqUser.openId;
                        user.qqNickname = qqUser.nickname;
                        if (string.IsNullOrEmpty(user.nickname))
                        {
                            user.nickname = user.qqNickname;
                        }
                        if (string.IsNullOrEmpty(user.avatarUrl))
                        {
                            user.avatarUrl = qqUser.avatarUrl;
                        }
                        if (user.age <= 0)
                        {
                            user.sex = qqUser.sex;
                        }
                        break;
                    case PlatformType.WeChat:
                    case PlatformType.WeChatFavorite:
                    case PlatformType.WeChatMoments:
                        ThirdUser wechatUser = JsonUtils.ParseWeChatUser(result);
                        if (!string.IsNullOrEmpty(user.openWeChat) && !wechatUser.openId.Equals(user.openWeChat))
                        {
                            Logout();
                            user = GameArchive.GetUser();
                        }
                        user.openWeChat = wechatUser.openId;
                        user.wechatNickname = wechatUser.nickname;
                        if (string.IsNullOrEmpty(user.nickname))
                        {
                            user.nickname = user.wechatNickname;
                        }
                        if (string.IsNullOrEmpty(user.avatarUrl))
                        {
                            user.avatarUrl = wechatUser.avatarUrl;
                        }
                        if (user.age <= 0)
                        {
                            user.sex = wechatUser.sex;
                        }
                        break;
                    case PlatformType.Vellania:
                        var vellaniaUser = JsonUtils.ParseVellaniaUser(result);
                        if(!string.IsNullOrEmpty(user.openVELLANIA) && !vellaniaUser.openId.Equals(user.openVELLANIA))
                        {
                            Logout();
                            user = GameArchive.GetUser();
                        }
                        user.openVELLANIA = vellaniaUser.openId;
                        user.vellaniaNickname = vellaniaUser.nickname;
                        if (string.IsNullOrEmpty(user.nickname))
                        {
                            user.nickname = user.vellaniaNickname;
                        }
                        if (string.IsNullOrEmpty(user.avatarUrl))
                        {
                            user.avatarUrl = vellaniaUser.avatarUrl;
                        }
                        if (string.IsNullOrEmpty(user.phoneNumber))
                        {
                            user.phoneNumber = vellaniaUser.phone;
                        }
                        if (string.IsNullOrEmpty(user.school))
                        {
                            user.school = vellaniaUser.kindergarten;
                        }
                        if (string.IsNullOrEmpty(user.className))
                        {
                            user.className = vellaniaUser.className;
                        }
                        // Only the Vellania profile supplies an age. If it is still 0 or less
                        // after copying, it is set to 1, so later merges treat age as set and stop
                        // overwriting sex.
                        if (user.age <= 0)
                        {
                            user.age = vellaniaUser.age;
                            user.sex = vellaniaUser.sex;
                        }
                        if (user.age <= 0)
                        {
                            user.age = 1;
                        }
                        break;
                }

                // A platform type not listed above skips the inner switch, yet the unchanged user
                // is still saved and onThirdLogin is still raised.
                GameArchive.SaveUser(user);
                if (onThirdLogin != null)
                    onThirdLogin();

                break;
            // Cancel and failure only show an alert; the saved archive is left untouched.
            case ResponseState.Cancel:
                PublicUIManager.instance.ShowAlert(string.Empty, "你取消了登陆.");
                break;
            default:
                string msg;
                if(result != null && result.Contains("error_msg"))
                {
                    msg = string.Format("{0},请重新登陆.", result["error_msg"]);
                }else
                {
                    msg = "获取授权失败,请重新登陆.";
                }
                PublicUIManager.instance.ShowAlert(string.Empty, msg);
                break;
           }
        PublicUIManager.instance.CloseLoading();
    }
        
    /// <summary>
    /// 登出
    /// </summary>
    public static void Logout()
    {
        Logout_QQ();
        Logout_WeChat();
        Logout_Vellania();
        GameArchive.Logout();
        GameData.Clear();
    }
    /// <summary>
    /// 退出QQ登陆
    /// </summary>
    public static void Logout_QQ()
    {
        // Both QQ platform types are cancelled. Login uses QQZone, while the profile handler also
        // accepts QZone.
        ShareSDKManager.ssdk.CancelAuthorize(PlatformType.QZone);  
		ShareSDKManager.ssdk.CancelAuthorize(PlatformType.QQZone);
    }

    /// <summary>
    /// 退出微信登陆
    /// </summary>
    public static void Logout_WeChat()
    {
        ShareSDKManager.ssdk.CancelAuthorize(PlatformType.WeChat);  
    }

    /// <summary>
    /// 退出爱朋登陆
    /// </summary>
    public static void Logout_Vellania()
    {
        Vellania.VellaniaApi.CancelAuthorize();
    }
}
