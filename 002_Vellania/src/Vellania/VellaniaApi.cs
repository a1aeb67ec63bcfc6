/*
 * Connects game code to the partner platform through the IVellania native bridge. Every native
 * reply arrives in VellaniaCallback, which passes share and auth results to the pending handler;
 * for launch actions it stores data in GameArchive and sends the game to the Logo scene. A share
 * made without a token runs in a chain: the request is stashed, Authorize runs with
 * LoginResultHandler, and a successful token save replays the share. Profile fetches and web
 * shares use reusable action objects whose results come back through handlers held on this
 * instance.
 */
using System.Collections;

using cn.sharesdk.unity3d;
using MiniJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using Model;

namespace Vellania
{
    /// <summary>
    /// Implemented by components that receive JSON messages from the native side.
    /// </summary>
    public interface IVellaniaCallback
    {
        void VellaniaCallback(string json);
    }

    /// <summary>
    /// Bridges the game to the partner platform: native-app sharing when the app is installed,
    /// otherwise web OAuth plus HTTP share. The signed-in user is cached in static state and
    /// persisted to PlayerPrefs under "VellaniaManager".
    /// </summary>
    public class VellaniaApi : MonoBehaviour, IVellaniaCallback
    {
        public const string openId = "YOUR_OPEN_ID";
        public const string api_me = "/api/me";
        public const string api_share = "/api/share";
        public const string api_event_checkOrAddActivityChapterRecord = "/home/CheckOrAddActivityChapterRecord";

        /// <summary>
        /// Created lazily by the vellania property; go through that property instead of this field.
        /// </summary>
        private IVellania _vellania;
        /// <summary>
        /// Each pending callback holds only the latest caller, so a new request replaces one still
        /// waiting.
        /// </summary>
        private ShareSDK.EventHandler authHandler;
        private ShareSDK.EventHandler shareHandler;
        private ShareSDK.EventHandler userInfoHandler;

        /// <summary>
        /// Builds the Android bridge on first use and registers this GameObject's current name with
        /// "VellaniaCallback", so native replies are sent to VellaniaCallback on this object.
        /// </summary>
        private IVellania vellania
        {
            get
            {
                if (_vellania == null)
                {
                    _vellania = new VellaniaAndroid();
                    _vellania.SetCallback(gameObject.name, "VellaniaCallback");
                }

                return _vellania;
            }
        }

        /// <summary>
        /// Static, so every instance shares it. Null means not loaded yet, or cleared by
        /// CancelAuthorize.
        /// </summary>
        private static VellaniaUser _vellaniaUser;

        /// <summary>
        /// Loads from PlayerPrefs on first access after startup or sign-out, so the static getters
        /// below read saved data.
        /// </summary>
        private static VellaniaUser vellaniaUser
        {
            get
            {
                if (_vellaniaUser == null)
                {
                    InitVellaniaInfo();
                }

                return _vellaniaUser;
            }
        }

        private string accessToken
        {
            get { return vellaniaUser.accessToken; }
        }

        private string tokenType
        {
            get { return vellaniaUser.tokenType; }
        }

        /// <summary>
        /// Example: tokenType "Bearer" and token "abc" give "Bearer abc"; with both null,
        /// string.Format yields a single space.
        /// </summary>
        private string authorizationHeader
        {
            get { return string.Format("{0} {1}", tokenType, accessToken); }
        }

        public void ReceiveAiShangXue()
        {
            vellania.ReceiveAiShangXue();
        }

        /// <summary>
        /// Stash for a share waiting on authorization; LoginResultHandler replays it after a
        /// successful sign-in.
        /// </summary>
        private bool shareNoAuthorized;
        private string shareMsg;
        private string shareUrl;
        private string shareImageUrl;
        private byte[] shareImg;

		/// <summary>
		/// With the partner app installed, sharing goes through it and the result comes back via
		/// VellaniaCallback. Otherwise it goes through the web API, authorizing first if there is no
		/// token. Only the latest resultHandler is kept, so overlapping shares overwrite each
		/// other.
		/// </summary>
		public void ShareContent(string url,string msg,byte[] img,string imgPath, string imgUrl,ShareSDK.EventHandler resultHandler)
        {
            Debug.Log("VELLANIA-》ShareContent");
            shareHandler = resultHandler;
            if (vellania.IsInstalledAPP())
            {
                // The outcome arrives later through VellaniaCallback as VellaniaAction.Share. Only
                // imgPath is passed here; the img bytes are used only on the web path.
                vellania.Share(msg, imgPath, imgUrl, url);

                Debug.Log("App-》shareVellania："+ imgPath);
                Debug.Log("App-》shareVellania：" + url);
                Debug.Log("App-》ShareVellania：" + msg);
                Debug.Log("App-》ShareVellania：" + imgUrl);
            }
            else
            {
                Debug.Log("Web-》ShareVellania：" + imgPath);
                Debug.Log("Web-》ShareVellania：" + url);
                Debug.Log("Web-》ShareVellania：" + msg);
                Debug.Log("Web-》ShareVellania：" + imgUrl);

                if (IsAuthorized())
                {
                    RequestActionShare(img,imgUrl,msg,url);
                }
                else
                {
                    // Stored so the share can be replayed once LoginResultHandler sees a
                    // successful sign-in.
                    shareNoAuthorized = true;
                    shareMsg = msg;
                    shareImg = img;
                    shareUrl = url;
                    shareImageUrl = imgUrl;
                    Authorize(LoginResultHandler);
                }
            }
            
        }

        /// <summary>
        /// Registered as authHandler, so VellaniaCallback calls it only after the token is already
        /// saved.
        /// </summary>
        private void LoginResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            Debug.Log("VellaniaApi:LoginResultHandler:"+ type.ToString()+":"+state.ToString()+":"+shareNoAuthorized);
            // Auth results that no pending share started are ignored here.
            if (shareNoAuthorized)
            {
                ActionResult vellaniaResult = new ActionResult();

                switch (state)
                {
                    case ResponseState.Cancel:
                        if (shareHandler!=null)
                        {
                            vellaniaResult.message = "您取消了分享";
                            // Share callers receive 100 for a cancel and 400 for a failed
                            // authorization in the result hashtable, and the handler is cleared
                            // afterwards.
                            vellaniaResult.state = 100;
                            shareHandler(reqID, ResponseState.Cancel, PlatformType.Vellania, vellaniaResult.ToHashtable());
                            shareHandler = null;
                        }
                        break;
                    case ResponseState.Fail:
                        if (shareHandler != null)
                        {
                            vellaniaResult.message = "授权失败";
                            vellaniaResult.state = 400;
                            shareHandler(reqID, ResponseState.Fail, PlatformType.Vellania, vellaniaResult.ToHashtable());
                            shareHandler = null;
                        }
                        break;
                    case ResponseState.Success:
                        // Replays with an empty image path. If the app is still not installed,
                        // IsAuthorized is now true, so the web share is sent.
                        ShareContent(shareUrl, shareMsg, shareImg,string.Empty, shareImageUrl, shareHandler);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The result arrives asynchronously in VellaniaCallback under VellaniaAction.Authorize,
        /// which saves the token and then calls resultHandler.
        /// </summary>
        public void Authorize(ShareSDK.EventHandler resultHandler)
        {
            authHandler = resultHandler;
            string _url = "https://oauth.platform.example/OAuth/Authorize?" +
                        "client_id=YOUR_CLIENT_ID" +
                        "&redirect_uri=https://api.weibo.com/oauth2/default.html" +
                        "&state=1421308517301" +
                        "&scope=info%20share" +
                        "&response_type=token";

            // Requests a token response with info and share scopes; the native side reports the
            // result through VellaniaCallback.
            vellania.Authorize(_url, openId);
        }

        private VellaniaActionMe action_me;

        /// <summary>
        /// Needs a saved token, because the request header is built from it. The result reaches
        /// handler through OnReceiveMe or OnActionMeError.
        /// </summary>
        public void GetUserInfo(ShareSDK.EventHandler handler)
        {
            userInfoHandler = handler;

            if (action_me == null)
            {
                action_me = new VellaniaActionMe();
                action_me.onErrorToHashtable = OnActionMeError;
                action_me.onReceive = OnReceiveMe;
            }

            // The header is rebuilt on every call, so a token obtained after the first call is
            // used.
            action_me.SetParameter(authorizationHeader);
            action_me.Run();
        }

        private void OnActionMeError(Hashtable data)
        {
            if (userInfoHandler != null)
            {
                userInfoHandler(0, ResponseState.Fail, PlatformType.Vellania, data);
            }
        }

        /// <summary>
        /// Copies only the profile fields, keeping the cached token fields, then saves the whole
        /// user to PlayerPrefs.
        /// </summary>
        private void OnReceiveMe(VellaniaUser user, Hashtable data)
        {
            vellaniaUser.openId = user.openId;
            vellaniaUser.nickname = user.nickname;
            vellaniaUser.avatarUrl = user.avatarUrl;
            vellaniaUser.sex = user.sex;
            vellaniaUser.phone = user.phone;
            vellaniaUser.kindergarten = user.kindergarten;
            vellaniaUser.className = user.className;

            SaveAuthorizedInfo();

            if (userInfoHandler != null)
            {
                userInfoHandler(0, ResponseState.Success, PlatformType.Vellania, data);
            }
        }

        private VellaniaActionShare action_share;

        /// <summary>
        /// The action is built once; the header and content are set anew on each call.
        /// </summary>
        private void RequestActionShare(byte[] fileData,string imgUrl, string msg, string url)
        {
            if (action_share == null)
            {
                action_share = new VellaniaActionShare();
                action_share.onErrorToHashtable = OnActionShareError;
                action_share.onReceive = OnActionShare;
            }

            action_share.SetParameter(authorizationHeader, fileData, imgUrl, msg, url);
            action_share.Run();
        }

        private void OnActionShareError(Hashtable error)
        {
            if (shareHandler != null)
            {
                shareHandler(0, ResponseState.Fail, PlatformType.Vellania, error);
            }

            // Clears the stash after a finished web share, so a later auth result does not replay
            // it.
            shareNoAuthorized = false;
            shareMsg = string.Empty;
            shareImg = null;
            shareUrl = string.Empty;
            shareHandler = null;
        }

        private void OnActionShare(Hashtable data)
        {
            if (shareHandler != null)
            {
                shareHandler(0, ResponseState.Success, PlatformType.Vellania, data);
            }

            shareNoAuthorized = false;
            shareMsg = string.Empty;
            shareImg = null;
            shareHandler = null;
        }

        /// <summary>
        /// Checks only that a non-empty token is stored.
        /// </summary>
        public static bool IsAuthorized()
        {
            return !string.IsNullOrEmpty(vellaniaUser.accessToken);
        }

        public static string GetUserID()
        {
            return vellaniaUser.openId;
        }

        public static string GetUserName()
        {
            return vellaniaUser.nickname;
        }

        public static string GetUserAvatar()
        {
            return vellaniaUser.avatarUrl;
        }

        public static string GetUserPhone()
        {
            return vellaniaUser.phone;
        }

        public static string GetSchool()
        {
            return vellaniaUser.kindergarten;
        }

        public static int GetUserSex()
        {
            return vellaniaUser.sex;
        }

        /// <summary>
        /// A missing or empty key yields a fresh user with no token, so IsAuthorized returns false.
        /// </summary>
        private static void InitVellaniaInfo()
        {
            string jsonStr = PlayerPrefs.GetString("VellaniaManager");
            if (string.IsNullOrEmpty(jsonStr))
            {
                _vellaniaUser = new VellaniaUser();
            }
            else
            {
                _vellaniaUser = JsonUtils.ParseVellaniaUser((Hashtable)MiniJSON.jsonDecode(jsonStr));
            }
        }

        /// <summary>
        /// Writes the token and profile together as JSON, under the key InitVellaniaInfo reads.
        /// </summary>
        private static void SaveAuthorizedInfo()
        {
            PlayerPrefs.SetString("VellaniaManager", JsonUtils.ToJsonString(vellaniaUser));
        }

        /// <summary>
        /// Removes both the saved data and the cache; the next access reloads an empty user.
        /// </summary>
        public static void CancelAuthorize()
        {
            PlayerPrefs.DeleteKey("VellaniaManager");
            _vellaniaUser = null;
        }

        public bool IsInstalledAPP()
        {
            return vellania.IsInstalledAPP();
        }

        public void BackTo2017NewYear()
        {
            vellania.BackTo2017NewYear();
        }

        public void BackToAiShangXue()
        {
            vellania.BackToAiShangXue();
        }

        /// <summary>
        /// Entry point for native messages. An empty or unparsable payload is ignored.
        /// "vellania_action" selects the branch, and for Authorize or Share, "status" 1/2/3 maps to
        /// success, fail or cancel. Other status values are dropped silently.
        /// </summary>
        public void VellaniaCallback(string json)
        {
            Debug.Log("VellaniaCallback");
            Hashtable message = (Hashtable)MiniJSON.jsonDecode(json);
            if (message == null || message.Count <= 0)
            {
                return;
            }

            // Convert.ToInt32 turns a missing field into 0, so a message without these keys has
            // status 0 and none of the status branches below runs.
            VellaniaAction vellania_action = (VellaniaAction)System.Convert.ToInt32(message["vellania_action"]);
            int isSSO = System.Convert.ToInt32(message["isSSO"]);
            int status = System.Convert.ToInt32(message["status"]);
            Hashtable res = (Hashtable)message["res"];
            // Recorded before branching, so other game code can tell which native action arrived
            // last.
            GameData.vellaniaAction = vellania_action;
            switch (vellania_action)
            {
                case VellaniaAction.Authorize:
                    switch (status)
                    {
                        case 1:
                            // The cache may be null after CancelAuthorize, so a fresh user is made
                            // to receive the token.
                            if (_vellaniaUser == null)
                            {
                                _vellaniaUser = new VellaniaUser();
                            }

                            // The token is saved before authHandler runs, so the handler already
                            // sees IsAuthorized as true; LoginResultHandler depends on this to
                            // replay a share.
                            JsonUtils.ParseVellaniaAuthorizeInfo(res, ref _vellaniaUser);
                            SaveAuthorizedInfo();
                            if (authHandler!=null)
                            {
                                authHandler(isSSO, ResponseState.Success, PlatformType.Vellania, res);
                            }
                            break;
                        case 2:
                            if (authHandler != null)
                            {
                                authHandler(isSSO, ResponseState.Fail, PlatformType.Vellania, res);
                            }
                            break;
                        case 3:
                            if (authHandler != null)
                            {
                                authHandler(isSSO, ResponseState.Cancel, PlatformType.Vellania, res);
                            }
                            break;
                    }
                    break;
                // Unlike the web path, native share results do not clear shareHandler or the
                // stash.
                case VellaniaAction.Share:
                    switch (status)
                    {
                        case 1:
                            if (shareHandler != null)
                            {
                                shareHandler(isSSO, ResponseState.Success, PlatformType.Vellania, res);
                            }
                            break;
                        case 2:
                            if (shareHandler != null)
                            {
                                shareHandler(isSSO, ResponseState.Fail, PlatformType.Vellania, res);
                            }
                            break;
                        case 3:
                            if (shareHandler != null)
                            {
                                shareHandler(isSSO, ResponseState.Cancel, PlatformType.Vellania, res);
                            }
                            break;
                    }
                    break;
                // Launch actions from the partner app. Each saves the passed user and, unless
                // already in Logo, restarts the game from that scene. NewYearCard also selects the
                // new-year island and stores its level, and Store also records the goods type.
                case VellaniaAction.NewYearCard:
                    GameData.currentIsland = Model.IslandType.NewYear;
                    GameArchive.Set2017NewYearLevel(JsonUtils.ParseNewYear2017Level((Hashtable)message["level"]));
                    GameArchive.SetAiShangXueAuthorizeUser(JsonUtils.ParseVellaniaUser((Hashtable)message["authorize"]));
                    if (!SceneManager.GetActiveScene().name.Equals("Logo"))
                    {
                        LevelManager.GotoLogo();
                    }
                    break;
                case VellaniaAction.AudoLogin:
                    GameArchive.SetAiShangXueAuthorizeUser(JsonUtils.ParseVellaniaUser((Hashtable)message["authorize"]));
                    if (!SceneManager.GetActiveScene().name.Equals("Logo"))
                    {
                        LevelManager.GotoLogo();
                    }
                    break;
                case VellaniaAction.WaitSaveAnimal:
                    GameArchive.SetAiShangXueAuthorizeUser(JsonUtils.ParseVellaniaUser((Hashtable)message["authorize"]));
                    if (!SceneManager.GetActiveScene().name.Equals("Logo"))
                    {
                        LevelManager.GotoLogo();
                    }
                    break;
                case VellaniaAction.FindFriend:
                    GameArchive.SetAiShangXueAuthorizeUser(JsonUtils.ParseVellaniaUser((Hashtable)message["authorize"]));
                    if (!SceneManager.GetActiveScene().name.Equals("Logo"))
                    {
                        LevelManager.GotoLogo();
                    }
                    break;
                case VellaniaAction.PK:
                    GameArchive.SetAiShangXueAuthorizeUser(JsonUtils.ParseVellaniaUser((Hashtable)message["authorize"]));
                    if (!SceneManager.GetActiveScene().name.Equals("Logo"))
                    {
                        LevelManager.GotoLogo();
                    }
                    break;
                case VellaniaAction.Store:
                    GameData.storeType =(Model.GoodsType)System.Convert.ToInt32(message["storeType"]);
                    GameArchive.SetAiShangXueAuthorizeUser(JsonUtils.ParseVellaniaUser((Hashtable)message["authorize"]));
                    if (!SceneManager.GetActiveScene().name.Equals("Logo"))
                    {
                        LevelManager.GotoLogo();
                    }
                    break;
            }
        }
    }
}
