/*
 * Keeps the ShareSDK, VellaniaApi and manager statics pointing at components on one GameObject
 * tagged ShareSDKManager, found by tag or newly created. After every scene load it calls
 * ReceiveAiShangXue on VellaniaApi. IsAuthorized sends the Vellania platform type to VellaniaApi
 * and all other types to ShareSDK. ShareMessage keeps its read-only properties and a ShareContent
 * in step through its setters.
 */
using cn.sharesdk.unity3d;
using Vellania;
using MiniJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds one persistent object that carries ShareSDK, VellaniaApi and this manager, and makes sure all
/// three exist whenever any accessor is read.
/// </summary>
public class ShareSDKManager : UIView
{
    private static ShareSDKManager _instance;
    private static VellaniaApi _vellaniaApi;
    private static ShareSDK _ssdk;

    /// <summary>
    /// 管理器实例
    /// Manager instance
    /// </summary>
    public static ShareSDKManager instance { get { InitGameObject(); return _instance; } }
    public static VellaniaApi vellaniaApi { get { InitGameObject(); return _vellaniaApi; } }
    public static ShareSDK ssdk { get { InitGameObject(); return _ssdk; } }
    
    /// <summary>
    /// The first component to wake while _instance is null tags and names its own object.
    /// InitGameObject then finds it by tag and adds any missing components to it instead of
    /// creating another object.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (_instance != null) { Destroy(gameObject); return; }

        tag = "ShareSDKManager";
        name = "ShareSDKManager";
        InitGameObject();
    }

    protected override void Start()
    {
        base.Start();
    }
    
    void Update()
    {
    }

    private static void InitGameObject()
    {
        // Runs only while one of the three statics is null; once all are set, the accessors return
        // them with no scene search. FindGameObjectWithTag needs the ShareSDKManager tag to be
        // defined in the project.
        if (_instance == null || _vellaniaApi == null || _ssdk == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("ShareSDKManager");
            if (go == null)
            {
                go = new GameObject("ShareSDKManager");
                go.tag = "ShareSDKManager";

                _ssdk = go.AddComponent<ShareSDK>();
                _vellaniaApi = go.AddComponent<VellaniaApi>();
                // ShareSDKManager is added last. Its Awake re-enters this method while _instance
                // is still null, and the tag set above lets that inner call find this object.
                _instance = go.AddComponent<ShareSDKManager>();
            }
            else
            {
                _ssdk = go.GetComponent<ShareSDK>();
                if (_ssdk == null)
                {
                    _ssdk = go.AddComponent<ShareSDK>();
                }

                _vellaniaApi = go.GetComponent<VellaniaApi>();
                if (_vellaniaApi == null)
                {
                    _vellaniaApi = go.AddComponent<VellaniaApi>();
                }

                _instance = go.GetComponent<ShareSDKManager>();
                if (_instance == null)
                {
                    _instance = go.AddComponent<ShareSDKManager>();
                }
            }

            // Setup can run more than once (the first creation re-enters it from Awake), so the
            // handler is removed before it is added: it fires once per scene load.
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneLoaded += SceneLoaded;

            DontDestroyOnLoad(go);
        }
    }

    /// <summary>
    /// Reads through the vellaniaApi accessor, so a missing component is rebuilt before the call.
    /// </summary>
    private static void SceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        vellaniaApi.ReceiveAiShangXue();
    }

    public bool IsAuthorized(PlatformType type)
    {
        // Platform value 100 is routed to VellaniaApi; every other type goes to ShareSDK.
        if (type == PlatformType.Vellania)
        {
            return VellaniaApi.IsAuthorized();
        }

        return ssdk.IsAuthorized(type);
    }
}

public class ShareMessage
{
    public string shareText { get; private set; }
    public int shareType { get; private set; }
    public string imagePath { get; private set; }

    public string shareTitle { get; private set; }
    public string shareUrl { get; private set; }
    public string shareImageUrl { get; private set; }

    public ShareContent content;
    
    /// <summary>
    /// Defaults every field, then sets text, title, site and description to one fixed label and the
    /// type to Webpage, so a message is usable before any setter runs.
    /// </summary>
    public ShareMessage()
    {
        content        = new ShareContent();
        shareText      = string.Empty;
        shareType      = 0;
        imagePath      = string.Empty;

        shareTitle     = string.Empty;
        shareUrl       = string.Empty;
        shareImageUrl  = string.Empty;

        this.SetShareText("爱魔数");
        this.SetShareTitle("爱魔数");
        this.content.SetSite("爱魔数");
        this.content.SetDesc("爱魔数");

        this.SetShareType((int)ContentType.Webpage);
    }
    /// <summary>
    /// Each setter updates the public property and the matching ShareContent field together.
    /// content is also a public field, so changes made to it directly are not reflected in the
    /// properties.
    /// </summary>
    public void SetShareText(string text)
    {
        this.shareText = text;
        this.content.SetText(text);
    }
    public void SetShareTitle(string text)
    {
        this.shareTitle = text;
        this.content.SetTitle(text);
    }
    public void SetShareType(int type)
    {
        this.shareType = type;
        this.content.SetShareType(shareType);
    }
    public void SetImagePath(string path)
    {
        this.imagePath = path;
        this.content.SetImagePath(imagePath);

    }
    public void SetImageUrl(string url)
    {
        this.shareImageUrl = url;
        this.content.SetImageUrl(url);
    }
    /// <summary>
    /// One URL fills every link field of the content: the link, the title link, the site link and
    /// the URL description.
    /// </summary>
    public void SetShareUrl(string url)
    {
        this.shareUrl = url;
        //等同于content.SetUrl;
        this.content.SetUrl(url);
        this.content.SetTitleUrl(url);
        this.content.SetSiteUrl(url);
        this.content.SetUrlDescription(url);
    }
}
