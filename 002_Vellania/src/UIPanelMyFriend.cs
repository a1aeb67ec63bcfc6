/*
 * Shows the player's friends: on enable it first draws the list held by GameDB, then asks the
 * server for the current list and redraws when it arrives. The search button sends the trimmed
 * input as a filter to the same request, and each reply replaces both lists. Pull-to-refresh is
 * switched off, so the list is never paged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIPanelMyFriend : UITableView
{
    public InputField inp_seach;
    public Button btn_seach;
    public UIPullToRefresh pullToRefresh;

    public Action<User, GameUser> onClickCell;

    ActionGetMyFriend action_getMyFriend;

    public List<User> userList = new List<User>();
    public List<GameUser> gameUserList = new List<GameUser>();

    protected override void Start()
    {
        base.Start();
        btn_seach.onClick.AddListener(OnClickSeach);
        pullToRefresh.enabledRefresh = false;
        pullToRefresh.onValueChanged.AddListener(OnValueChange);
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // The out parameters replace both list fields with the lists GameDB returns, so cached
        // friends appear at once.
        GameDB.GetFullUserList(out userList, out gameUserList);
        LoadMyFriend();
        inp_seach.text = string.Empty;

        // The loading overlay is shown only when the cache is empty; otherwise cached rows stay
        // visible while fresh data loads.
        if(userList.Count == 0)
        {
            PublicUIManager.instance.ShowLoading();
        }
        RequestGetMyFriend(string.Empty);
    }

    protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
    {
        UIMyFriendItem item = (UIMyFriendItem)cell;
        item.SetModel( userList[index]);
        item.onClickCell = OnClickCell;
    }

    private void OnClickCell(int index)
    {
        if (onClickCell != null)
        {
            // Only the User is passed on; the GameUser argument is null.
            onClickCell(userList[index], null);
        }
    }

    private void OnClickSeach()
    {
        string seach = inp_seach.text.Trim();
        PublicUIManager.instance.ShowLoading();
        RequestGetMyFriend(seach);
    }

    private void RequestGetMyFriend(string seach)
    {
        if (action_getMyFriend == null)
        {
            action_getMyFriend = new ActionGetMyFriend();
            action_getMyFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_getMyFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_getMyFriend.onError = PublicUIManager.instance.OnActionError;
            action_getMyFriend.onReceive = OnReceiveGetMyFriend;
        }

        action_getMyFriend.SetParameter(seach, 0);
        action_getMyFriend.Run();
    }

    private void OnReceiveGetMyFriend(User[] user, GameUser[] gameUser)
    {
        PublicUIManager.instance.CloseLoading();
        // The input box is read when the reply arrives, so the not-found alert shows only for a
        // non-blank search that returned no rows.
        if (!string.IsNullOrEmpty(inp_seach.text.Trim()) && user.Length == 0)
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "搜索的好友不存在",
                true, false, null, null, "确定", "取消");
        }

        userList.Clear();
        userList.AddRange(user);
        gameUserList.Clear();
        gameUserList.AddRange(gameUser);

        LoadMyFriend();
    }

    private void LoadMyFriend()
    {
        dataCount = userList.Count;
        Reload();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (action_getMyFriend != null)
        {
            action_getMyFriend.RemoveAllAction();
        }
    }
}
