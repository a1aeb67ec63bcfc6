using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

/// <summary>
/// Message list, the message scene's background panel. The stored messages are shown at once, then
/// the server's first page; a pull at the end loads the next page. Opening a message (its row or
/// its button) marks it read; friend requests are accepted or ignored, feedback and appeal replies
/// are shown through onShowReply, encouragement leads to the friend ranking.
/// </summary>
public class UIPanelMessage : UITableView
{
    public Button btn_close;
    public Button btn_findCrystal;
    public UIPullToRefresh pullToRefresh;

    /// <summary>
    /// Shows the reply a feedback or appeal message announces (type, message id).
    /// </summary>
    public Action<MessageType, int> onShowReply;

    ActionMessageList action_messageList;
    ActionUpdateMessageStatus action_updateMessageStatus;
    ActionUpdateFriendStatus action_updateFriendStatus;

    List<MessageInfo> messageList = new List<MessageInfo>();

    /// <summary>
    /// The friend request being answered.
    /// </summary>
    MessageInfo friendMessage;

    private int page = 1;
    private int size = 20;

    // otherStatus of a friend request: 1 waiting, 2 accepted; 3 is sent for an ignored one.
    const int FriendAccepted = 2;
    const int FriendIgnored = 3;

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

        page = 1;
        messageList = GameDB.GetMessageList(page, size);
        LoadMessage();
        if (messageList.Count == 0)
        {
            PublicUIManager.instance.ShowLoading();
        }
        RequestMessageList();
    }

    protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
    {
        UIMessage item = (UIMessage)cell;
        item.SetModel(messageList[index]);
        item.onClickCell = OnClickCell;
        item.onClickOK = OnClickOK;
        item.onClickIgnore = OnClickIgnore;
    }

    private void LoadMessage()
    {
        dataCount = messageList.Count;
        Reload();
    }

    private void OnHeaderRefreshing()
    {
        page = 1;
        RequestMessageList();
    }

    private void OnFooterRefreshing()
    {
        page++;
        RequestMessageList();
    }

    private void RequestMessageList()
    {
        if (action_messageList == null)
        {
            action_messageList = new ActionMessageList();
            action_messageList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_messageList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_messageList.onError = OnActionMessageListError;
            action_messageList.onReceive = OnActionMessageList;
        }
        action_messageList.SetParameter(page, size);
        action_messageList.Run();
    }

    /// <summary>
    /// The action has stored the page; the list shows the stored messages, newest first, up to the
    /// pages loaded.
    /// </summary>
    private void OnActionMessageList(MessageInfo[] infos)
    {
        PublicUIManager.instance.CloseLoading();

        if (infos.Length == 0 && page > 1)
        {
            page--;
            PublicUIManager.instance.ShowAlert(string.Empty, "没有更多的数据", true, false, null, null, "确定", "取消");
        }
        messageList = GameDB.GetMessageList(1, page * size);
        LoadMessage();

        pullToRefresh.RefreshFinish(UIPullToRefresh.RefreshResult.Succeed);
    }

    private void OnActionMessageListError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.OnActionError(title, msg);
        if (page > 1)
        {
            page--;
        }
        pullToRefresh.RefreshFinish(UIPullToRefresh.RefreshResult.Fail);
    }

    private void OnClickCell(int index)
    {
        ReadMessage(messageList[index]);
    }

    private void OnClickOK(int index)
    {
        MessageInfo message = messageList[index];
        ReadMessage(message);
        switch (message.type)
        {
            case MessageType.Friend:
                RequestUpdateFriendStatus(message, FriendAccepted);
                break;
            case MessageType.Feedback:
            case MessageType.Appeal:
                if (onShowReply != null)
                {
                    onShowReply(message.type, message.id);
                }
                break;
            case MessageType.Encourage:
                LevelManager.GotoPage(LevelPage.RankingsActivity);
                break;
        }
    }

    private void OnClickIgnore(int index)
    {
        RequestUpdateFriendStatus(messageList[index], FriendIgnored);
    }

    /// <summary>
    /// A new message is marked read here and on the server.
    /// </summary>
    private void ReadMessage(MessageInfo message)
    {
        if (message.status != 0)
        {
            return;
        }
        message.status = 1;
        GameDB.UpdateMessage(message);
        Refresh();

        if (action_updateMessageStatus == null)
        {
            action_updateMessageStatus = new ActionUpdateMessageStatus();
            action_updateMessageStatus.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_updateMessageStatus.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_updateMessageStatus.onError = PublicUIManager.instance.OnActionError;
        }
        action_updateMessageStatus.SetParameter(message.id);
        action_updateMessageStatus.Run();
    }

    private void RequestUpdateFriendStatus(MessageInfo message, int status)
    {
        if (action_updateFriendStatus == null)
        {
            action_updateFriendStatus = new ActionUpdateFriendStatus();
            action_updateFriendStatus.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_updateFriendStatus.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_updateFriendStatus.onError = OnActionUpdateFriendStatusError;
            action_updateFriendStatus.onReceive = OnActionUpdateFriendStatus;
        }
        friendMessage = message;
        PublicUIManager.instance.ShowLoading();
        action_updateFriendStatus.SetParameter(message.otherId, GameArchive.GetUserId(), status, message.id);
        action_updateFriendStatus.Run();
    }

    /// <summary>
    /// An accepted request stays, shown as added; an ignored one leaves the list.
    /// </summary>
    private void OnActionUpdateFriendStatus(string msg)
    {
        PublicUIManager.instance.CloseLoading();
        if (action_updateFriendStatus.status == FriendAccepted)
        {
            friendMessage.otherStatus = FriendAccepted;
            GameDB.UpdateMessage(friendMessage);
            Refresh();
        }
        else
        {
            messageList.Remove(friendMessage);
            GameDB.DeleteMessage(friendMessage);
            LoadMessage();
        }
    }

    private void OnActionUpdateFriendStatusError(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.OnActionError(title, msg);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (action_messageList != null)
        {
            action_messageList.RemoveAllAction();
        }
        if (action_updateMessageStatus != null)
        {
            action_updateMessageStatus.RemoveAllAction();
        }
        if (action_updateFriendStatus != null)
        {
            action_updateFriendStatus.RemoveAllAction();
        }
    }
}
