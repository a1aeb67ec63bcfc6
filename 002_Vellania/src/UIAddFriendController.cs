/*
 * Lists users the player can send friend requests to, filled either from paged recommendations or
 * from a one-off nickname or school search. Each reply replaces or extends userList and
 * gameUserList, and the table takes its row count and cells from userList. The type field records
 * which source filled the lists (1 recommended, 0 searched, -1 nothing yet), and it goes out with
 * every friend request and row click. Header pulls restart at page 1 and footer pulls append the
 * next page. A search turns pull-to-refresh off until the view is enabled again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 添加好友界面
/// </summary>
public class UIAddFriendController : ViewController, ITableViewDataSource, ITableViewDelegate
{
    /// <summary>
    /// 好友接口类
    /// </summary>
    public FriendAPI friendAPI;

    public UIAddFriendView friendView;

    /// <summary>
    /// Listener for row clicks, set from outside. It receives the row's user, a null game user and
    /// the current list type.
    /// </summary>
    public UnityAction<Model.User, Model.GameUser, int> onClickCell;

    public List<Model.User> userList = new List<Model.User>();

    public List<Model.GameUser> gameUserList = new List<Model.GameUser>();

    /// <summary>
    /// -1 until a list arrives, 1 after recommendations, 0 after a search.
    /// </summary>
    int type = -1;
    int size = 25;
    int page;

    public override UIView view
    {
        get { return friendView; }
    }

    protected override void Start()
    {
        base.Start();
        this.friendView.SetDelegateAndDataSource(this, this);
        friendView.btn_seach.onClick.AddListener(OnClickSeach);

        friendView.refresh.onHeaderRefreshing = OnHeaderRefreshing;
        friendView.refresh.onFooterRefreshing = OnFooterRefreshing;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each enable starts over: it clears the search text and type, loads page 1 of
        // recommendations and turns pull-to-refresh back on after any earlier search.
        this.type = -1;
        friendView.inp_seach.text = string.Empty;
        this.page = 1;
        RequestRecommendFriend(page, size);
        friendView.refresh.enabledRefresh = true;
    }

    public int GetDataCount()
    {
        return userList.Count;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        UIAddFriendCell item = (UIAddFriendCell)cell;
        item.SetModel(userList[index]);
        // The callbacks are set on every bind, so a cell reports to this controller whichever row
        // it shows.
        item.onClickAddFriend = OnClickAddFriend;
        item.onClickCell = OnClickCell;

    }

    void OnClickCell(int index)
    {
        if (onClickCell != null)
        {
            onClickCell(userList[index], null, type);
        }
    }

    /// <summary>
    /// 推荐好友
    /// </summary>
    void RequestRecommendFriend(int page, int size)
    {
        friendAPI.RequestRecommendFriend(page, size, OnActionRecommendFriend, OnActionRecommendFriendError);
        PublicUIManager.instance.ShowLoading();
    }

    void OnActionRecommendFriend(Model.User[] user, Model.GameUser[] gameUser)
    {
        PublicUIManager.instance.CloseLoading();
        // When the lists came from a search or from nothing, they are dropped so recommendation
        // pages never mix with search results; page 1 clears them in any case. For example, page 1
        // replaces the lists, and a later page 2 appends up to 25 more rows.
        if (this.type != 1)
        {
            this.type = 1;
            if (this.page != 1)
            {
                this.userList.Clear();
                this.gameUserList.Clear();
            }
        }
        if (this.page == 1)
        {
            this.userList.Clear();
            this.gameUserList.Clear();
        }
        this.userList.AddRange(user);
        this.gameUserList.AddRange(gameUser);
        friendView.ReloadTableView();
        if (user.Length == 0)
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "没有更多的数据", true, false, null, null, "确定", "取消");
        }
        friendView.refresh.RefreshFinish(UIPullToRefresh.RefreshResult.Succeed);
    }

    void OnActionRecommendFriendError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.OnActionError(title, msg);
        // A failed footer page is asked for again by the next footer pull.
        if (this.page > 1)
            this.page--;
        friendView.refresh.RefreshFinish(UIPullToRefresh.RefreshResult.Fail);
    }

    void OnClickAddFriend(Model.User user)
    {
        // The request note is built from the logged-in player's school and nickname, and the
        // request carries the current list type.
        RequestAddFriend(user.id, string.Format("你好，我是来自{0}的{1}，我们做好朋友吧。", GameArchive.GetUser().school, GameArchive.GetUser().nickname), type);
    }

    /// <summary>
    /// 添加好友
    /// </summary>
    /// <param name="targetId">被添加的用户id</param>
    /// <param name="type">0：检索，1：程序推荐</param>
    void RequestAddFriend(string targetId, string note, int type)
    {
        friendAPI.RequestAddFriend(targetId, note, type, OnReceiveAddFriend);
        PublicUIManager.instance.ShowLoading();
    }

    void OnReceiveAddFriend()
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert(string.Empty, "好友申请已发送，请耐心等待回复", true, false, null, null, "确定", "取消");

    }

    /// <summary>
    /// 查找好友
    /// </summary>
    void OnClickSeach()
    {
        // Input that is only whitespace counts as empty and sends no request.
        string info = friendView.inp_seach.text.Trim();
        if (string.IsNullOrEmpty(info))
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "请输入用户昵称或学校名", true, false, null, null, "确定", "取消");
        }
        else
        {
            // Paging only applies to recommendations, so pulls are switched off while search
            // results are shown.
            friendView.refresh.enabledRefresh = false;
            friendAPI.RequestSeachFriend(info, OnReceiveSeachFriend);
            PublicUIManager.instance.ShowLoading();

        }
    }

    void OnReceiveSeachFriend(Model.User[] user, Model.GameUser[] gameUser)
    {
        // A search result always replaces both lists, whatever page was loaded before.
        this.type = 0;
        this.userList.Clear();
        this.userList.AddRange(user);
        this.gameUserList.Clear();
        this.gameUserList.AddRange(gameUser);
        friendView.ReloadTableView();
        PublicUIManager.instance.CloseLoading();
    }
    void OnHeaderRefreshing()
    {
        // A header pull goes back to page 1, which makes the reply handler clear the lists before
        // filling them.
        this.page = 1;
        RequestRecommendFriend(page, size);
    }
    void OnFooterRefreshing()
    {
        // The page is advanced before the request. A failed request takes it back.
        this.page++;
        RequestRecommendFriend(page, size);

    }


}
