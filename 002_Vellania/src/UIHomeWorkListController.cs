/*
 * Shows the student's homework for one status tab (waiting, finished or error), with
 * pull-to-refresh paging. Choosing a tab copies that status's cached rows out of GameData so they
 * show at once. It then asks the server for page 1 when the cache is empty or the tab is opened
 * for the first time. Each reply replaces or extends both homeworkList and the matching GameData
 * cache, then reloads the table. A header pull restarts at page 1 and a footer pull asks for the
 * next page. Cell clicks are passed out together with the current status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIHomeWorkListController : UIHomeWorkListBaseController, ITableViewDataSource, ITableViewDelegate
{

    public UIHomeWorkListView listView;

    public Sprite spr_noUnfinish;
    public Sprite spr_noError;
    public Sprite spr_noFinish;

    /// <summary>
    /// The tab whose rows are shown; requests and the reply handler both read it.
    /// </summary>
    HomeWorkStatus currentStatus;

    public override UIView view { get { return listView; } }

    public UnityEngine.Events.UnityAction<HomeWorkStatus, HomeWork> onClickHomeWorkCell;

    public List<HomeWork> homeworkList;

    /// <summary>
    /// One flag per tab, set in Start, so that the first opening of each tab on this screen fetches
    /// fresh data even when GameData already holds rows.
    /// </summary>
    bool isStartLoadFinish;
    bool isStartLoadError;
    bool isStartLoadWait;
    /// <summary>
    /// Marks the first opening of the tab now shown; OnHeaderRefreshing uses it to decide whether
    /// to show the loading indicator.
    /// </summary>
    bool isStartLoad;

    protected override void Awake()
    {
        base.Awake();

        listView.onSelectedHomeWorkList += OnSelectedHomeWorkList;

        listView.SetDelegateAndDataSource(this, this);

        listView.refresh.onFooterRefreshing = this.OnFooterRefreshing;
        listView.refresh.onHeaderRefreshing = this.OnHeaderRefreshing;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // The flags are set before any tab toggle is turned on, so the first selection sees them.
        isStartLoadFinish = true;
        isStartLoadError = true;
        isStartLoadWait = true;

        // Opens on the tab that GameData asks for, with the waiting tab as the fallback. The
        // request is then reset so later visits start on waiting.
        switch (GameData.currentHomeWorkStatus)
        {
            case HomeWorkStatus.finish:
                {
                    listView.tog_finish.isOn = true;
                }
                break;
            case HomeWorkStatus.error:
                {
                    listView.tog_error.isOn = true;
                }
                break;
            default:
                {
                    listView.tog_wait.isOn = true;
                }
                break;
        }
        GameData.currentHomeWorkStatus = HomeWorkStatus.wait;
    }

    /// <summary>
    /// Picks the empty-state picture for a status; any status other than error or finish gets the
    /// unfinished picture.
    /// </summary>
    void SetMode(HomeWorkStatus status)
    {

        switch (status)
        {
            case HomeWorkStatus.error:
                {
                    listView.ShowNoDataContent(spr_noError);
                }
                break;
            case HomeWorkStatus.finish:
                {
                    listView.ShowNoDataContent(spr_noFinish);
                }
                break;
            default:
                {
                    listView.ShowNoDataContent(spr_noUnfinish);
                }
                break;
        }
    }

    #region API.GetMyHomeWorkList

    void OnSelectedHomeWorkList(HomeWorkStatus status)
    {
        currentStatus = status;

        switch (currentStatus)
        {
            case HomeWorkStatus.wait:
                {
                    // Reads and then clears the tab's first-open flag, so only the first selection
                    // of each tab forces a fetch when the cache has rows.
                    isStartLoad = isStartLoadWait;
                    isStartLoadWait = false;

                    // homeworkList is a copy of the shared GameData list, so the cached rows show at
                    // once while the request runs, and a page's rows go into each list once.
                    homeworkList = new List<HomeWork>(GameData.waitHomeworkList);
                }
                break;

            case HomeWorkStatus.finish:
                {
                    isStartLoad = isStartLoadFinish;
                    isStartLoadFinish = false;

                    homeworkList = new List<HomeWork>(GameData.finishHomeworkList);
                }
                break;

            case HomeWorkStatus.error:
                {
                    isStartLoad = isStartLoadError;
                    isStartLoadError = false;

                    homeworkList = new List<HomeWork>(GameData.errorHomeworkList);
                }
                break;
        }

        // The empty-state view is hidden first; the reply shows it again if page 1 comes back
        // empty.
        if (listView.view_noData.activeSelf)
            listView.view_noData.SetActive(false);

        listView.ReloadTableView();

        // Fetches when nothing is cached or on a first opening. With cached rows on a later
        // opening, only the cached rows are shown.
        if (homeworkList.Count == 0 || isStartLoad)
        {
            OnHeaderRefreshing();
        }

        if (homeworkList.Count > 0)
            listView.ShowDataContent();
    }

    public void OnHeaderRefreshing()
    {
        // A header refresh always restarts at page 1. On a first opening that already has cached
        // rows, the loading indicator is skipped because rows are already on screen; otherwise it
        // is shown. Either way, isStartLoad is cleared.
        pageIndex = 1;

        if (isStartLoad && homeworkList.Count > 0)
        {
            isStartLoad = false;
        }
        else
        {
            isStartLoad = false;
            PublicUIManager.instance.ShowLoading();
        }

        homeworkAPI.RequestGetMyHomeWorkList(currentStatus, pageIndex, pageSize, OnActionGetHomwWorkList, OnActionGetHomwWorkListError);
    }

    void OnFooterRefreshing()
    {
        // The page number advances before the request is made; the error handler steps it back if
        // the request fails.
        pageIndex += 1;
        PublicUIManager.instance.ShowLoading();

        homeworkAPI.RequestGetMyHomeWorkList(currentStatus, pageIndex, pageSize, OnActionGetHomwWorkList, OnActionGetHomwWorkListError);
    }

    void OnActionGetHomwWorkList(HomeWork[] array)
    {
        PublicUIManager.instance.CloseLoading();

        // Page 1 replaces the rows: the list is cleared, and an empty reply shows the empty-state
        // picture. Later pages only append; for example, a page-2 reply of 10 rows after a full
        // first page gives 35 rows.
        if (pageIndex == 1)
        {
            homeworkList.Clear();

            if (array.Length == 0)
            {
                SetMode(currentStatus);
            }
            else
            {
                listView.ShowDataContent();
            }
        }

        homeworkList.AddRange(array);

        // The GameData cache follows the same replace-or-append rule, so the next opening of the
        // tab starts from the rows shown here.
        switch (currentStatus)
        {
            case HomeWorkStatus.wait:
                {
                    if (pageIndex == 1)
                        GameData.waitHomeworkList.Clear();
                    GameData.waitHomeworkList.AddRange(array);
                }
                break;

            case HomeWorkStatus.finish:
                {
                    if (pageIndex == 1)
                        GameData.finishHomeworkList.Clear();
                    GameData.finishHomeworkList.AddRange(array);
                }
                break;

            case HomeWorkStatus.error:
                {
                    if (pageIndex == 1)
                        GameData.errorHomeworkList.Clear();
                    GameData.errorHomeworkList.AddRange(array);
                }
                break;
        }


        listView.ReloadTableView();

        listView.refresh.RefreshFinish(UIPullToRefresh.RefreshResult.Succeed);
    }
    /// <summary>
    /// A failed footer load takes pageIndex back, so the next footer pull asks for that page again.
    /// </summary>
    void OnActionGetHomwWorkListError(string title, string msg)
    {
        PublicUIManager.instance.OnActionError(title, msg);
        if (pageIndex > 1)
            pageIndex -= 1;

        listView.refresh.RefreshFinish(UIPullToRefresh.RefreshResult.Fail);
    }
    #endregion

    #region ITableViewDataSource, ITableViewDelegate implementation
    public int GetDataCount()
    {
        return homeworkList.Count;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {

        UIHomeWorkItem item = (UIHomeWorkItem)cell;
        item.SetModel(homeworkList[index]);
        item.onClickCell = OnClickCell;

        // Time label colours follow the homework's level type; a type outside the three is not
        // recoloured.
        switch (homeworkList[index].level.type)
        {
            case HomeWorkLevelType.Beginner:
                {
                    item.SetTimeColor(beginnerBGColor, beginnerTextColor);
                }
                break;

            case HomeWorkLevelType.Intermediate:
                {
                    item.SetTimeColor(intermediateBGColor, intermediateTextColor);
                }
                break;

            case HomeWorkLevelType.Advanced:
                {
                    item.SetTimeColor(advancedBGColor, advancedTextColor);
                }
                break;
        }

    }

    void OnClickCell(int index)
    {
        // index is a row in homeworkList, sent out together with the tab that was active at the
        // click.
        if (onClickHomeWorkCell != null)
        {
            onClickHomeWorkCell(currentStatus, homeworkList[index]);
        }
    }
    #endregion
}
