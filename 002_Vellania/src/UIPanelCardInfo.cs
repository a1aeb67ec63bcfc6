/*
 * Shows a card's HTML description in a web view with a close button. SetInfo activates the panel,
 * loads the description at the end of the frame and swaps in an optional close callback. SetActive
 * shows or hides the game object and the web view together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;
using UnityEngine.Events;

public class UIPanelCardInfo : MonoBehaviour
{
    public RawImage image;
    public Text txt_title;
    public Text txt_info;
    public Button btn_close;
    public UIWebView webView;
    public GameObject panel_content;

    private UnityAction closeAction;

    void Start()
    {
        // This closing listener stays for good; SetAction only adds or removes the caller's extra
        // one.
        btn_close.onClick.AddListener(() => { SetActive(false); });
    }

    void Update()
    {
        // Escape, which the Android back key sends, closes the panel on Android and in the editor.
        if (Application.platform == RuntimePlatform.Android || Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SetActive(false);
            }
        }
    }

    public void SetInfo(CardBaseInfo info, UnityAction closeEvent = null)
    {
        SetActive(true);
        txt_title.text = "题卡介绍";
        ShowWebViewDescription(info);
        SetAction(closeEvent);
    }

    private void ShowWebViewDescription(CardBaseInfo info)
    {
        StartCoroutine(WaitShowWebViewDescription(info));
    }

    IEnumerator WaitShowWebViewDescription(CardBaseInfo info)
    {
        // The web view is shown and loaded only at the end of the frame in which SetInfo activated
        // the panel, and the plain content panel is then hidden.
        yield return new WaitForEndOfFrame();
        webView.SetVisibility(true);
        webView.LoadHtmlString(info.htmlDescription);
        panel_content.SetActive(false);
    }

    void SetAction(UnityAction action)
    {
        if (closeAction != null)
        {
            btn_close.onClick.RemoveListener(closeAction);
        }
        closeAction = action;
        if (closeAction != null)
        {
            btn_close.onClick.AddListener(closeAction);
        }
    }

    public bool activeSelf
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    public void SetActive(bool active)
    {
        // Acts only on a real change, so the web view is not toggled again when the state already
        // matches.
        if (active != activeSelf)
        {
            this.gameObject.SetActive(active);
            webView.SetActive(active);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Any pause or resume closes the panel, web view included.
        SetActive(false);
    }
}
