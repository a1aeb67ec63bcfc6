/*
 * Shows one chapter's title, subtitle, play-button label and HTML description. Setting model
 * updates the texts at once and reloads the description if the view is active. Enabling the view
 * also reloads it, and disabling it or calling SetActive hides the web view with it.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChapterInfo : UIView
{
    public Text txt_title;
    public Text txt_subTitle;
    public Text txt_info;
    public Button btn_play;
    public Text txt_btnName;
    public UIWebView webView;
    public GameObject panel_info;

    private Chapter _model;
    public Chapter model
    {
        get
        {
            return _model;
        }
        set
        {
            // The value is used right away, so it must not be null.
            _model = value;
            if (txt_title != null)
            {
                txt_title.text = _model.name;
            }
            
            // Learn chapters show read and finished counts; chapters on other islands show the
            // level and card count.
            if (_model.islandId == IslandType.Learn)
            {
                if (txt_btnName != null)
                {
                    txt_btnName.text = "体验题卡";
                }
                if (txt_subTitle != null)
                {
                    txt_subTitle.text = string.Format("查阅：{0}  已成功体验：{1}", _model.allUserReadNum, _model.allUserFinishCardCount);
                }
            }
            else
            {
                if (txt_btnName != null)
                {
                    txt_btnName.text = "挑战";
                }
                if (txt_subTitle != null)
                {
                    txt_subTitle.text = string.Format("适应等级：{0}  \n共有关卡：{1}", _model.level, _model.cardCount);
                }
            }

            if (activeSelf)
            {
                ShowWebViewDescription();
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The description loads only once a model exists, since the coroutine reads _model.
        if (model != null)
        {
            ShowWebViewDescription();
        }
    }

    private void ShowWebViewDescription()
    {
        StartCoroutine(WaitShowWebViewDescription());
    }

    IEnumerator WaitShowWebViewDescription()
    {
        // Shown and loaded at the end of the frame; the plain info panel is then hidden, leaving
        // the web view to show the description.
        yield return new WaitForEndOfFrame();
        webView.SetVisibility(true);
        webView.LoadHtmlString(_model.htmlDescription);
        panel_info.SetActive(false);
    }

    public override void SetActive(bool active)
    {
        // Toggles the game object and web view directly, and only when the state actually changes.
        if (active != activeSelf)
        {
            this.gameObject.SetActive(active);
            webView.SetActive(active);
        }
    }

    protected override void OnDisable()
    {
        Debug.Log("UIPanelChapterInfo.OnDisable");
        base.OnDisable();
        // Disabling the view hides the info panel and the web view with it.
        panel_info.SetActive(false);
        webView.SetActive(false);
    }

}
