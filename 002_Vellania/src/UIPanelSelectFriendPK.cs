/*
 * Lists friends to choose as a PK opponent. Two parallel lists, users and game users, are matched
 * by row index. OnReceiveGetMyFriend replaces both and reloads the table, and CellForRowAtIndex
 * binds each cell and its click callbacks by index. Searching, launching, showing info and opening
 * the waiting list only raise public delegates, and whoever assigns them does the work.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelSelectFriendPK : UITableView {

    public InputField inp_seach;
    public Button btn_seach;
    public UIPullToRefresh pullToRefresh;

    public List<User> userList = new List<User>();
    public List<GameUser> gameUserList = new List<GameUser>();

    public Action<User, GameUser> onClickShowUserInfo;
    public Action<User> onClickLaunchPK;
    public Action<string> onClickSeachFriend;
    public Action<User> onClickWaitPKList;

    protected override void Start() {
        base.Start();

        btn_seach.onClick.AddListener(OnClickSeach);

        pullToRefresh.enabledRefresh = false; // 取消刷新功能
        pullToRefresh.onValueChanged.AddListener(OnValueChange);
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Clearing the search on every enable means a later empty result is not reported as a
        // failed search.
        inp_seach.text = string.Empty;
    }

    protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index) {
        var item = cell as UIPKFriendItem;
        // Indexes both lists with the same row, so they must stay the same length.
        item.SetModel(userList[index], gameUserList[index]);
        item.onClickLaunchPK = OnClickLaunchPK;
        item.onClickPhoto = OnClickPhoto;
        item.onClickCell = OnClickWaitPKList;
    }

    void OnClickLaunchPK(int index) {
        var user = userList[index];

        // The user is captured before the dialog opens, and the launch delegate fires only from
        // the confirm callback.
        PublicUIManager.instance.ShowAlert("发起PK", string.Format("确定要对\"{0}\"发起PK吗？", user.nickname), true, true, null, () => {
            if(onClickLaunchPK != null) onClickLaunchPK(user);
        }, "取消", "确定");
    }

    void OnClickPhoto(int index) {
        if(onClickShowUserInfo != null) {
            onClickShowUserInfo(userList[index], gameUserList[index]);
        }
    }

    void OnClickWaitPKList(int index) {
        // Opens the waiting list only for friends who have at least one waiting PK.
        if(gameUserList[index].waitingPKCount > 0 && onClickWaitPKList != null) {
            onClickWaitPKList(userList[index]);
        }
    }

    /// <summary>
    /// 点击搜索好友
    /// </summary>
    void OnClickSeach() {
        // The text is trimmed, and an empty string is still forwarded as a search.
        SeachFriend(inp_seach.text.Trim());
    }

    public void SeachFriend(string seach) {
        if(onClickSeachFriend != null) {
            onClickSeachFriend(seach);
        }
    }

    /// <summary>
    /// 获取到了好友信息
    /// </summary>
    /// <param name="user"></param>
    /// <param name="gameUser"></param>
    public void OnReceiveGetMyFriend(User[] user, GameUser[] gameUser) {
        // Results that arrive while the panel is inactive are dropped.
        if(isActiveAndEnabled == false) return; // 在活动中才显示

        // A non-empty search with no results shows an alert, but the lists are still replaced, so
        // the table ends up empty.
        if(string.IsNullOrEmpty(inp_seach.text.Trim()) == false && user.Length == 0) {
            PublicUIManager.instance.ShowAlert(string.Empty, "搜索的好友不存在", true, false, null, null, "确定", "取消");
        }
        userList.Clear();
        userList.AddRange(user);
        gameUserList.Clear();
        gameUserList.AddRange(gameUser);

        // The row count comes from userList, so gameUser needs at least as many entries.
        dataCount = userList.Count;
        Reload();
    }
}
