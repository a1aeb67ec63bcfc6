/*
 * One ranking table for a single ranking type, filled by OnReceiveRanking when the manager's
 * request returns. While cells are built it looks for the logged-in user's row and passes that
 * index to each item drawn afterwards. Each row's encourage button sends a request for that row's
 * player and, on reply, marks the row as received and refreshes the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIPanelRanking : UITableView
{ 
    public ScrollRect scrollRect;

    public UIRankingItem.RankingType rankingType;

    ActionEncourage action_encourage;

    public List<User> userList = new List<User>();
    public List<GameUser> gameUserList = new List<GameUser>();

    /// <summary>
    /// int.MaxValue means the current user's row has not been met yet. It is set once per list, to
    /// the first row whose id matches the logged-in user.
    /// </summary>
    int myRankingNum = int.MaxValue;
    /// <summary>
    /// Row of the last encourage click, read back when the reply arrives to mark that row.
    /// </summary>
    int currentIndex = -1;

    protected override void Start()
    {
        scrollRect.onValueChanged.AddListener(OnValueChange);
    }

    protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
    {
        UIRankingItem item = (UIRankingItem)cell;

        // The index is found lazily as cells are built, so rows drawn before the user's row get
        // int.MaxValue; with the user at row 7, rows 0 to 6 drawn first pass int.MaxValue and row
        // 7 onward pass 7.
        if (myRankingNum == int.MaxValue && userList[index].id.Equals(GameArchive.GetUserId()))
        {
            myRankingNum = index;
        }

        item.SetModel(rankingType, myRankingNum, userList[index], gameUserList[index]);
        item.onClickEncourage = OnClickEncourage;
    }

    private void RequestEncourage(string targetId)
    {
        PublicUIManager.instance.ShowLoading();

        if (action_encourage == null)
        {
            action_encourage = new ActionEncourage();
            action_encourage.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_encourage.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_encourage.onError = PublicUIManager.instance.OnActionError;
            action_encourage.onReceive = OnActionEncourage;
        }
        action_encourage.SetParameter(targetId);
        action_encourage.Run();
    }

    private void OnActionEncourage(string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert(string.Empty, msg,
                true, false, null, null, "确定", "取消");

        gameUserList[currentIndex].encourageStatus = EncourageStatus.Received;
        Refresh();
    }

    private void OnClickEncourage(int index)
    {
        Debug.Log("鼓励TA");
        currentIndex = index;
        // The id sent comes from gameUserList, while the own-row match in CellForRowAtIndex uses
        // userList ids.
        RequestEncourage(gameUserList[index].id);
    }

    public void OnReceiveRanking(User[] user, GameUser[] gameUser)
    {
        userList.Clear();
        userList.AddRange(user);
        gameUserList.Clear();
        gameUserList.AddRange(gameUser);
        // Reset so the user's row is searched for again in the new list.
        myRankingNum = int.MaxValue;

        dataCount = userList.Count;
        Reload();
        PublicUIManager.instance.CloseLoading();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (action_encourage != null)
        {
            action_encourage.RemoveAllAction();
        }
    }
}
