using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The UI every scene shares: alerts, the crystal alert, the loading overlay, the exit dialog and
/// the Escape (back) key. One object, created on first use and kept across scene loads.
/// </summary>
public class PublicUIManager : MonoBehaviour
{
    private static PublicUIManager _instance;

    public static PublicUIManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PublicUIManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PublicUIManager>();
            }
            return _instance;
        }
    }

    public UIAlert alert;
    public Text txt_loading;
    public UIExit exit;
    public Sprite sprite_crystal;

    /// <summary>
    /// Raised by the Escape (Android back) key; each scene root adds its own back handler.
    /// </summary>
    public System.Action onClickEscape;

    void Awake()
    {
        _instance = this;
        alert.Hide();
        txt_loading.gameObject.SetActive(false);
        exit.btn_ok.text = "退出";
        exit.btn_canel.text = "取消";
        exit.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && onClickEscape != null)
        {
            onClickEscape();
        }
        // The play-time limit: play time counts until it passes the limit (the rest alert then
        // sends the player to the start menu), rest time from then on until the rest is over.
        if (GameData.isRestTime)
        {
            GameData.currentRestTime += Time.unscaledDeltaTime;
            if (GameData.currentRestTime > GameData.restTime)
            {
                GameArchive.InitRestTime();
            }
        }
        else
        {
            GameData.currentPlayTime += Time.unscaledDeltaTime;
            GameArchive.CheckHealthTime(true);
        }
    }

    /// <summary>
    /// The play and rest times are kept for the next start (time away counts as rest).
    /// </summary>
    void OnApplicationQuit()
    {
        GameArchive.SaveHealthGameData();
    }

    /// <summary>
    /// Starts the game's music: the audio manager lives on this persistent object.
    /// </summary>
    public void Play()
    {
        if (GetComponent<AudioManager>() == null)
        {
            gameObject.AddComponent<AudioManager>();
        }
    }

    /// <summary>
    /// Without showNo, the second button shows when its label is given (noTxt).
    /// </summary>
    public void ShowAlert(string title, string msg, bool showYes = true, bool? showNo = null, UnityAction onYes = null, UnityAction onNo = null, string yesTxt = "确定", string noTxt = null)
    {
        Debug.Log("Alert: " + title + " " + msg);
        alert.SetMessage(title, msg);
        alert.SetIcon(null, null);
        alert.SetButtons(showYes, onYes, yesTxt, showNo ?? noTxt != null, onNo, noTxt ?? "取消");
        alert.Show();
    }

    public void ShowCrystalAlert(string title, string msg, int crystal, bool showYes, UnityAction onYes, string yesTxt, bool showNo = false, UnityAction onNo = null, string noTxt = "取消")
    {
        Debug.Log("Alert: " + title + " " + msg);
        alert.SetMessage(title, msg);
        alert.SetIcon(sprite_crystal, "+" + crystal);
        alert.SetButtons(showYes, onYes, yesTxt, showNo, onNo, noTxt);
        alert.Show();
    }

    public void ShowLoading(string msg = "加载中...")
    {
        txt_loading.text = msg;
        txt_loading.gameObject.SetActive(true);
    }

    public void CloseLoading()
    {
        txt_loading.gameObject.SetActive(false);
    }

    public void OnActionError(string title, string msg)
    {
        CloseLoading();
        ShowAlert(title, msg);
    }

    /// <summary>
    /// This version may no longer be used: the only way on is to quit (and update).
    /// </summary>
    public void OnForceUpgrade(string msg)
    {
        CloseLoading();
        ShowAlert("版本更新", msg, true, false, Application.Quit, null, "退出");
    }

    /// <summary>
    /// The server no longer knows the session: it is dropped and the player goes back to the start
    /// menu to log in again.
    /// </summary>
    public void OnNotLogin(string msg)
    {
        CloseLoading();
        GameArchive.Logout();
        GameData.Clear();
        ShowAlert(string.Empty, msg, true, false, LevelManager.GotoStartMenu, null, "确定");
    }

    public void CallExit()
    {
        exit.Show();
    }
}
