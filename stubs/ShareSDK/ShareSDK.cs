// Stand-in for the ShareSDK sign-in/share service (cn.sharesdk.unity3d): only the members the game calls.
// No platform app is installed until a test or a run sets a profile for it in ShareSDK.profiles;
// until then every sign-in and share answers "cancelled".
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        QZone = 6,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24,
        WeChatFavorite = 37,
        QQZone = 43,
        Vellania = 100
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3
    }

    public enum ContentType
    {
        Webpage = 4
    }

    public partial class ShareContent
    {
        public readonly Hashtable fields = new Hashtable();

        public void SetTitle(string value) { fields["title"] = value; }
        public void SetSite(string value) { fields["site"] = value; }
        public void SetDesc(string value) { fields["desc"] = value; }
        public void SetShareType(int value) { fields["type"] = value; }
        public void SetText(string value) { fields["text"] = value; }
        public void SetImagePath(string value) { fields["imagePath"] = value; }
        public void SetImageUrl(string value) { fields["imageUrl"] = value; }
        public void SetUrl(string value) { fields["url"] = value; }
        public void SetTitleUrl(string value) { fields["titleUrl"] = value; }
        public void SetSiteUrl(string value) { fields["siteUrl"] = value; }
        public void SetUrlDescription(string value) { fields["urlDescription"] = value; }
    }

    public partial class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        /// <summary>
        /// The signed-in user of each installed platform app: its user info (the keys the platform
        /// sends, e.g. QQ "nickname", "gender", WeChat "openid", "sex") plus "userID", the open id.
        /// A platform without a profile is not installed.
        /// </summary>
        public static readonly Dictionary<PlatformType, Hashtable> profiles = new Dictionary<PlatformType, Hashtable>();

        /// <summary>
        /// Every content shared, in order.
        /// </summary>
        public static readonly List<ShareContent> shared = new List<ShareContent>();

        private static readonly HashSet<PlatformType> authorized = new HashSet<PlatformType>();

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;

        public static void ResetStandIn()
        {
            profiles.Clear();
            shared.Clear();
            authorized.Clear();
        }

        public bool IsClientValid(PlatformType type)
        {
            return profiles.ContainsKey(type);
        }

        public bool IsAuthorized(PlatformType type)
        {
            return authorized.Contains(type);
        }

        public void CancelAuthorize(PlatformType type)
        {
            authorized.Remove(type);
        }

        public Hashtable GetAuthInfo(PlatformType type)
        {
            Hashtable info = new Hashtable();
            if (authorized.Contains(type))
            {
                info["userID"] = profiles[type]["userID"];
            }
            return info;
        }

        public void Authorize(PlatformType type)
        {
            StartCoroutine(Answer(authHandler, type, GetAuthInfo));
        }

        public void GetUserInfo(PlatformType type)
        {
            StartCoroutine(Answer(showUserHandler, type, t => (Hashtable)profiles[t].Clone()));
        }

        public void ShareContent(PlatformType type, ShareContent content)
        {
            if (profiles.ContainsKey(type))
            {
                shared.Add(content);
            }
            StartCoroutine(Answer(shareHandler, type, t => new Hashtable()));
        }

        // The platform app answers a frame later; without it the request is cancelled.
        private IEnumerator Answer(EventHandler handler, PlatformType type, System.Func<PlatformType, Hashtable> data)
        {
            yield return null;
            bool installed = profiles.ContainsKey(type);
            if (installed)
            {
                authorized.Add(type);
            }
            if (handler != null)
            {
                handler(0, installed ? ResponseState.Success : ResponseState.Cancel, type, installed ? data(type) : new Hashtable());
            }
        }
    }
}
