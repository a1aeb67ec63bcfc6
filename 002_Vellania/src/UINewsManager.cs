using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Model;

/// <summary>
/// The News scene: the news for the player's age (UINewsItem rows) and the adverts in their
/// positions. Opening a news item asks for its detail, then shows its page and marks the news read
/// (the menu's red point); a news item linking a chapter opens that event chapter
/// (UIIslandEventManager), whose back button returns here.
/// </summary>
public class UINewsManager : UITableView
{
    public Button btn_back;
    public UIAdvertItem advertPrefab;
    public RectTransform advertParent;

    /// <summary>
    /// A news item's page: its title, its content in a web view, and the link to its chapter.
    /// </summary>
    public UIPanel panel_detail;
    public Text txt_title;
    public UIWebView webView;
    public Button btn_closeDetail;
    public Button btn_chapter;

    ActionNewsList action_newsList;
    ActionNewsDetail action_newsDetail;
    ActionUpdateUserNews action_updateUserNews;
    ActionAdvertList action_advertList;

    NewsInfo[] newsList = new NewsInfo[0];
    /// <summary>
    /// The news item whose detail is asked for or shown.
    /// </summary>
    NewsInfo current;

    protected override void Start()
    {
        base.Start();
        PublicUIManager.instance.onClickEscape += OnClickEscape;
        btn_back.onClick.AddListener(OnClickBack);
        btn_closeDetail.onClick.AddListener(CloseDetail);
        btn_chapter.onClick.AddListener(OnClickChapter);

        PublicUIManager.instance.ShowLoading();
        RequestNewsList();
        RequestAdvertList();
    }

    protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
    {
        UINewsItem item = (UINewsItem)cell;
        item.SetModel(newsList[index]);
        item.btn_detail.text = newsList[index].title;
        item.onClickDetail = OnClickDetail;
    }

    private void RequestNewsList()
    {
        if (action_newsList == null)
        {
            action_newsList = new ActionNewsList();
            action_newsList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_newsList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_newsList.onError = OnActionError;
            action_newsList.onReceive = OnActionNewsList;
        }
        // The player's city is not known to the game.
        action_newsList.SetParameter(GameArchive.GetUser().age, null);
        action_newsList.Run();
    }

    private void OnActionNewsList(NewsInfo[] infos)
    {
        PublicUIManager.instance.CloseLoading();
        newsList = infos;
        dataCount = newsList.Length;
        Reload();
    }

    private void RequestAdvertList()
    {
        if (action_advertList == null)
        {
            action_advertList = new ActionAdvertList();
            action_advertList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_advertList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            // The news are the page; without adverts it still serves.
            action_advertList.onError = (title, msg) => Debug.Log("AdvertList: " + msg);
            action_advertList.onReceive = OnActionAdvertList;
        }
        action_advertList.Run();
    }

    /// <summary>
    /// One tile per advert, in the order of their positions.
    /// </summary>
    private void OnActionAdvertList(AdvertInfo[] infos)
    {
        foreach (AdvertInfo info in infos.OrderBy(x => x.position))
        {
            UIAdvertItem item = Instantiate(advertPrefab);
            item.transform.SetParent(advertParent, false);
            item.gameObject.SetActive(true);
            item.SetModel(info);
        }
    }

    private void OnClickDetail(NewsInfo news)
    {
        current = news;
        PublicUIManager.instance.ShowLoading();
        if (action_newsDetail == null)
        {
            action_newsDetail = new ActionNewsDetail();
            action_newsDetail.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_newsDetail.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_newsDetail.onError = OnActionError;
            action_newsDetail.onReceive = OnActionNewsDetail;
        }
        action_newsDetail.SetParameter(news.id);
        action_newsDetail.Run();
    }

    /// <summary>
    /// The detail carries nothing more than the list's item: its page is the item's content.
    /// </summary>
    private void OnActionNewsDetail()
    {
        PublicUIManager.instance.CloseLoading();
        txt_title.text = current.title;
        webView.SetVisibility(true);
        webView.LoadHtmlString(current.htmlContent);
        btn_chapter.gameObject.SetActive(current.isLinkChapter);
        panel_detail.Show();
        RequestUpdateUserNews();
    }

    /// <summary>
    /// Clears the player's unread news on the server.
    /// </summary>
    private void RequestUpdateUserNews()
    {
        if (action_updateUserNews == null)
        {
            action_updateUserNews = new ActionUpdateUserNews();
            action_updateUserNews.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_updateUserNews.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_updateUserNews.onError = (title, msg) => Debug.Log("UpdateUserNews: " + msg);
            action_updateUserNews.onReceive = msg => { };
        }
        action_updateUserNews.Run();
    }

    private void OnActionError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.OnActionError(title, msg);
    }

    private void CloseDetail()
    {
        webView.SetVisibility(false);
        panel_detail.Close();
    }

    private void OnClickChapter()
    {
        GameData.eventChapter = current.linkChapter;
        LevelManager.GotoIslandEvent();
    }

    private void OnClickBack()
    {
        LevelManager.GotoStartMenu();
    }

    private void OnClickEscape()
    {
        if (panel_detail.activeSelf)
        {
            CloseDetail();
        }
        else
        {
            OnClickBack();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
        if (action_newsList != null)
        {
            action_newsList.RemoveAllAction();
        }
        if (action_newsDetail != null)
        {
            action_newsDetail.RemoveAllAction();
        }
        if (action_updateUserNews != null)
        {
            action_updateUserNews.RemoveAllAction();
        }
        if (action_advertList != null)
        {
            action_advertList.RemoveAllAction();
        }
    }
}
