/*
 * Lists players to befriend: recommended players fetched page by page through pull-to-refresh, or
 * the result of a search. The type field records which source fills the list: -1 before any reply,
 * 1 for recommendations, 0 for search. That value goes to the cell-click listener and with every
 * friend request. Header pulls reload page 1, footer pulls fetch the next page of 25, and a search
 * turns pull-to-refresh off until the panel is enabled again. Each action object is created on
 * first use and reused afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIPanelAddFriend : UITableView
{
    public InputField inp_seach;
    public Button btn_seach;
    public UIPullToRefresh pullToRefresh;

    public Action<User, GameUser, int> onClickCell;

    ActionRecommendFriend action_recommendFriend;
    ActionAddFriend action_addFriend;
    ActionSearchFriend action_searchFriend;

    public List<User> userList = new List<User>();
    public List<GameUser> gameUserList = new List<GameUser>();

    private int type = -1;
    /// <summary>
    /// Page of recommendations last asked for; counts from 1 and moves with header and footer
    /// pulls.
    /// </summary>
    private int page = 1;
    private int size = 25;

    protected override void Start()
    {
        base.Start();
        btn_seach.onClick.AddListener(OnClickSeach);

        pullToRefresh.onHeaderRefreshing = OnHeaderRefreshing;
        pullToRefresh.onFooterRefreshing = OnFooterRefreshing;
        pullToRefresh.onValueChanged.AddListener(OnValueChange);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Each time the panel opens it forgets the previous source and search text and starts
        // again from the first recommendation page.
        type = -1;
        inp_seach.text = string.Empty;

        page = 1;
        RequestRecommendFriend(page, size);

        // Turned back on here because a search leaves pull-to-refresh disabled.
        pullToRefresh.enabledRefresh = true;
    }

    protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
    {
        UIAddFriend item = (UIAddFriend)cell;
        item.SetModel(userList[index]);
        item.onClickAddFriend = OnClickAddFriend;
        item.onClickCell = OnClickCell;
    }

    private void OnClickCell(int index)
    {
        if (onClickCell != null)
        {
            // Only the User is passed on; the GameUser argument is null.
            onClickCell(userList[index], null, type);
        }
    }

    private void RequestRecommendFriend(int page, int size)
    {
        // The action and its handlers are set up once; later calls only change the page parameters
        // and run it again.
        if (action_recommendFriend == null)
        {
            action_recommendFriend = new ActionRecommendFriend();
            action_recommendFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_recommendFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_recommendFriend.onError = OnActionRecommendFriendError;
            action_recommendFriend.onReceive = OnActionRecommendFriend;
        }
        action_recommendFriend.SetParameter(page, size);
        action_recommendFriend.Run();
        PublicUIManager.instance.ShowLoading();
    }

    private void OnActionRecommendFriend(User[] user, GameUser[] gameUser)
    {
        PublicUIManager.instance.CloseLoading();

        // When the rows came from a search or nothing yet, a later page must not be appended to
        // them, so both lists are emptied; for example type 0 with page 3 leaves only page 3's
        // rows.
        if (type != 1)
        {
            type = 1;
            if (page != 1)
            {
                userList.Clear();
                gameUserList.Clear();
            }
        }

        // Page 1 always replaces the list and other pages append, so after pages 1 and 2 of 25
        // rows each dataCount is 50.
        if (page == 1)
        {
            userList.Clear();
            gameUserList.Clear();
        }
        userList.AddRange(user);
        gameUserList.AddRange(gameUser);

        dataCount = userList.Count;
        Reload();

        // An empty page shows an alert saying there is no more data; page is not stepped back
        // here, so after an empty page 4 the next footer pull asks for page 5.
        if (user.Length == 0)
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "没有更多的数据",
                true, false, null, null, "确定", "取消");
        }
        
        // Ends the header or footer animation whether or not the page had rows.
        pullToRefresh.RefreshFinish(UIPullToRefresh.RefreshResult.Succeed);
    }

    private void OnActionRecommendFriendError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.OnActionError(title, msg);
        // A failed footer page is asked for again by the next footer pull.
        if (page > 1)
            page = page - 1;
        pullToRefresh.RefreshFinish(UIPullToRefresh.RefreshResult.Fail);
    }

    private void OnClickAddFriend(User user)
    {
        // The note introduces the player by school and nickname, and type is sent with the
        // request unchanged.
        RequestAddFriend(user.id, string.Format("你好，我是来自{0}的{1}，我们做好朋友吧。", GameArchive.GetUser().school, GameArchive.GetUser().nickname), type);
    }

    /// <summary>
    /// Sends a friend request with the target id, greeting note and source type; success only shows
    /// a confirmation alert.
    /// </summary>
    private void RequestAddFriend(string targetId, string note, int type)
    {
        if (action_addFriend == null)
        {
            action_addFriend = new ActionAddFriend();
            action_addFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_addFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_addFriend.onError = PublicUIManager.instance.OnActionError;
            action_addFriend.onReceive = OnReceiveAddFriend;
        }
        action_addFriend.SetParameter(targetId, note, type);
        action_addFriend.Run();
        PublicUIManager.instance.ShowLoading();
    }

    private void OnReceiveAddFriend()
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert(string.Empty, "好友申请已发送，请耐心等待回复",
                    true, false, null, null, "确定", "取消");
    }

    /// <summary>
    /// Input that is blank after trimming shows an alert and sends nothing.
    /// </summary>
    private void OnClickSeach()
    {
        string seach = inp_seach.text.Trim();
        if (string.IsNullOrEmpty(seach))
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "请输入用户昵称或学校名", true, false, null, null, "确定", "取消");
            return;
        }

        // Header and footer pulls request recommendation pages, so they are switched off while
        // search results are shown.
        pullToRefresh.enabledRefresh = false;
        RequestSeachFriend(seach);
    }

    private void RequestSeachFriend(string seach)
    {
        if (action_searchFriend == null)
        {
            action_searchFriend = new ActionSearchFriend();
            action_searchFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_searchFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_searchFriend.onError = PublicUIManager.instance.OnActionError;
            action_searchFriend.onReceive = OnReceiveSeachFriend;
        }
        action_searchFriend.SetParameter(seach);
        action_searchFriend.Run();
        PublicUIManager.instance.ShowLoading();
    }

    /// <summary>
    /// Search results replace both lists and are not paged; type 0 marks them as search results.
    /// </summary>
    private void OnReceiveSeachFriend(User[] user, GameUser[] gameUser)
    {
        type = 0;
        userList.Clear();
        userList.AddRange(user);
        gameUserList.Clear();
        gameUserList.AddRange(gameUser);

        dataCount = userList.Count;
        Reload();
        PublicUIManager.instance.CloseLoading();
    }

    private void OnHeaderRefreshing()
    {
        page = 1;
        RequestRecommendFriend(page, size);
    }

    private void OnFooterRefreshing()
    {
        // The page is stepped before the request, so page holds the page being fetched while the
        // request is out.
        page = page + 1;
        RequestRecommendFriend(page, size);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Each action that was created has RemoveAllAction called on it when the panel is
        // destroyed.
        if (action_recommendFriend != null)
        {
            action_recommendFriend.RemoveAllAction();
        }

        if (action_addFriend != null)
        {
            action_addFriend.RemoveAllAction();
        }

        if (action_searchFriend != null)
        {
            action_searchFriend.RemoveAllAction();
        }
    }
}
