/*
 * Shows one type of duel list in a pull-to-refresh table and leaves the loading to its owner. A
 * pull asks onRequestPKRecordList for page 1, or for the page after the last one loaded. The owner
 * fetches it and answers through OnReceivePKRecordList or OnReceivePKRecordListError.
 * LoadPKInfoList then rebuilds the rows and reports back out both the unread count for this list's
 * type and the whole list. Row callbacks are copied onto each cell as it is drawn.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One PK list (received, history, or the duels waiting with a friend): page 1 on pull-down, the
/// next page on pull-up, rows kept in pkList. The manager loads the pages through
/// onRequestPKRecordList and hears each loaded list through onReceivePKRecordList.
/// </summary>
public class UIPanelPKList : UITableView
{
    public PKType type;
    public UIPullToRefresh pullToRefresh;
    public int pageSize = 10;

    public List<PKInfo> pkList = new List<PKInfo>();

    public Action<PKInfo> onClickContinue;
    public Action<PKInfo> onClickAgain;
    public Action<PKInfo> onClickShow;
    public Action<PKInfo, PKStatus> onClickUpdateStatus;
    public Action<User, GameUser> onClickUser;
    public Action<PKType, int> onGetUnread;
    public Action<UIPanelPKList, int, int> onRequestPKRecordList;
    public Action<PKType, List<PKInfo>, int, int> onReceivePKRecordList;
    /// <summary>
    /// Raised from OnEnable and OnDisable, so listeners hear each time the list is shown (true) or
    /// hidden (false).
    /// </summary>
    public event Action<bool> onActive;

    /// <summary>
    /// The last page that arrived. It changes only in LoadPKInfoList, so after a failed pull-up the
    /// next pull-up asks for the same page again.
    /// </summary>
    private int page = 1;

    protected override void Start()
    {
        base.Start();
        pullToRefresh.onHeaderRefreshing = OnHeaderRefreshing;
        pullToRefresh.onFooterRefreshing = OnFooterRefreshing;
        pullToRefresh.onValueChanged.AddListener(OnValueChange);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (onActive != null)
        {
            onActive(true);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (onActive != null)
        {
            onActive(false);
        }
    }

    public void OnHeaderRefreshing()
    {
        RequestPKRecordList(1);
    }

    private void OnFooterRefreshing()
    {
        // For example, with pages 1 and 2 loaded, page is 2 and a pull-up requests page 3.
        RequestPKRecordList(page + 1);
    }

    private void RequestPKRecordList(int page)
    {
        if (onRequestPKRecordList != null)
        {
            onRequestPKRecordList(this, page, pageSize);
        }
    }

    public void OnReceivePKRecordList(int page, PKInfo[] infoArray, int inviteeUnread, int historyUnread)
    {
        PublicUIManager.instance.CloseLoading();
        // The pull indicator is finished before the rows load, in the same way as on the error
        // path.
        pullToRefresh.RefreshFinish(UIPullToRefresh.RefreshResult.Succeed);
        LoadPKInfoList(page, infoArray, inviteeUnread, historyUnread);
    }

    public void OnReceivePKRecordListError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        pullToRefresh.RefreshFinish(UIPullToRefresh.RefreshResult.Fail);
        PublicUIManager.instance.OnActionError(title, msg);
    }

    /// <summary>
    /// Page 1 replaces the rows, a later page adds to them.
    /// </summary>
    public void LoadPKInfoList(int page, PKInfo[] infoArray, int inviteeUnread, int historyUnread)
    {
        this.page = page;
        // Any page number below 2, including 0, replaces the rows instead of adding to them.
        if (page <= 1)
        {
            pkList.Clear();
        }
        pkList.AddRange(infoArray);
        dataCount = pkList.Count;
        Reload();

        if (onGetUnread != null)
        {
            // Only one count is passed on: a History list reports historyUnread, and every other
            // type reports inviteeUnread.
            onGetUnread(type, type == PKType.History ? historyUnread : inviteeUnread);
        }
        if (onReceivePKRecordList != null)
        {
            // The listener receives pkList itself rather than a copy, so any change it makes shows
            // up in this list's rows.
            onReceivePKRecordList(type, pkList, inviteeUnread, historyUnread);
        }
    }

    /// <summary>
    /// A duel changed elsewhere (accepted, ignored, result read) is redrawn where this list shows it.
    /// </summary>
    public void OnUpdatePKInfo(PKInfo info)
    {
        // Rows are matched by id. A duel that is not in this list is ignored and nothing is
        // redrawn.
        int index = pkList.FindIndex(pk => pk.id == info.id);
        if (index >= 0)
        {
            pkList[index] = info;
            Refresh();
        }
    }

    protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
    {
        var item = cell as UIPKInfoBaseItem;
        item.onClickContinue = onClickContinue;
        item.onClickAgain = onClickAgain;
        item.onClickShow = onClickShow;
        item.onClickUpdateStatus = onClickUpdateStatus;
        item.onClickUser = onClickUser;
        item.SetModel(pkList[index], type);
    }
}
