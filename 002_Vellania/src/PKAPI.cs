/*
 * Sends the player-versus-player requests: friend lists, random and invited matches, card checks,
 * match status changes, match details, match records and waiting matches. Each kind of request has
 * one action object, created the first time its Request method runs and reused afterwards. On
 * creation, the shared handlers of PublicUIManager for not-logged-in and forced upgrade are
 * attached, and the handler for errors is attached on most actions. Every call then sets the
 * caller's callback and parameters and runs the action. OnDestroy calls RemoveAllAction on
 * whichever actions were created.
 */
using System;
using Model;
using UnityEngine;

public class PKAPI : MonoBehaviour
{
    /// <summary>
    /// Raised when the card check reports too few crystals or too little health. Callers subscribe
    /// with += and get the title and message the action passes on.
    /// </summary>
    public event Action<string, string> onLackCrystal;
    public event Action<string, string> onLackHealth;

    /// <summary>
    /// Each action stays null until its Request method is first called. After that it is kept for
    /// the life of this component.
    /// </summary>
    private ActionGetMyFriend action_getMyFriend;
    private ActionRandomPK action_randomPK;
    private ActionLaunchPK action_launchPK;
    private ActionCheckCardStatus action_checkCardStatus;
    private ActionUpdatePKStatus action_updatePKStatus;
    private ActionGetPKInfoDetail action_getPKInfoDetail;
    private ActionPKRecordList action_pkRecordList;
    private ActionWaitingPKList action_waitingPKList;

    /// <summary>
    /// Actions that were never requested are still null and are skipped. Only created actions get
    /// RemoveAllAction.
    /// </summary>
    private void OnDestroy()
    {
        if (action_getMyFriend != null)
        {
            action_getMyFriend.RemoveAllAction();
        }
        if (action_randomPK != null)
        {
            action_randomPK.RemoveAllAction();
        }
        if (action_launchPK != null)
        {
            action_launchPK.RemoveAllAction();
        }
        if (action_checkCardStatus != null)
        {
            action_checkCardStatus.RemoveAllAction();
        }
        if (action_updatePKStatus != null)
        {
            action_updatePKStatus.RemoveAllAction();
        }
        if (action_getPKInfoDetail != null)
        {
            action_getPKInfoDetail.RemoveAllAction();
        }
        if (action_pkRecordList != null)
        {
            action_pkRecordList.RemoveAllAction();
        }
        if (action_waitingPKList != null)
        {
            action_waitingPKList.RemoveAllAction();
        }
    }

    /// <summary>
    /// 我的好友 type 0：我的好友，1：带PK次数的好友
    /// </summary>
    public void RequestGetMyFriend(string search, int type, Action<User[], GameUser[]> callback)
    {
        // First use only: the PublicUIManager handlers are bound here once. Accessing
        // PublicUIManager.instance creates that persistent object if it does not exist yet.
        if (action_getMyFriend == null)
        {
            action_getMyFriend = new ActionGetMyFriend();
            action_getMyFriend.onError = PublicUIManager.instance.OnActionError;
            action_getMyFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_getMyFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        // onReceive is replaced on every call, so the action holds the callback of the latest
        // request, not of earlier ones.
        action_getMyFriend.onReceive = callback;
        action_getMyFriend.SetParameter(search, type);
        action_getMyFriend.Run();
    }

    /// <summary>
    /// 随机PK
    /// </summary>
    public void RequestRandomPK(int cardLevel, Action<PKInfo> callback)
    {
        if (action_randomPK == null)
        {
            action_randomPK = new ActionRandomPK();
            action_randomPK.onError = PublicUIManager.instance.OnActionError;
            action_randomPK.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_randomPK.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_randomPK.onReceive = callback;
        action_randomPK.SetParameter(cardLevel);
        action_randomPK.Run();
    }

    /// <summary>
    /// 邀请好友PK
    /// </summary>
    public void RequestLaunchPK(string inviteeId, int cardLevel, Action<PKInfo> callback)
    {
        if (action_launchPK == null)
        {
            action_launchPK = new ActionLaunchPK();
            action_launchPK.onError = PublicUIManager.instance.OnActionError;
            action_launchPK.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_launchPK.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_launchPK.onReceive = callback;
        action_launchPK.SetParameter(inviteeId, cardLevel);
        action_launchPK.Run();
    }

    /// <summary>
    /// 检查卡片状态; lack of crystal or health goes to onLackCrystal / onLackHealth
    /// </summary>
    public void RequestCheckCardStatus(int cardId, Action<int, int, int, int> callback, Action<string, string> errorCallback)
    {
        // Unlike most actions here, this one gets no PublicUIManager.OnActionError. Errors go to
        // the errorCallback passed in, and the two shortage cases go to this component's
        // forwarders.
        if (action_checkCardStatus == null)
        {
            action_checkCardStatus = new ActionCheckCardStatus();
            action_checkCardStatus.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_checkCardStatus.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            // The forwarders are bound once. Handlers subscribed to onLackCrystal or onLackHealth
            // later are still reached, because the forwarders read the events at the moment they
            // fire.
            action_checkCardStatus.onLackCrystal = OnLackCrystal;
            action_checkCardStatus.onLackHelath = OnLackHealth;
        }

        // The error callback is reassigned per call, like onReceive, so each caller handles its
        // own failure.
        action_checkCardStatus.onError = errorCallback;
        action_checkCardStatus.onReceive = callback;
        action_checkCardStatus.SetParameter(cardId);
        action_checkCardStatus.Run();
    }

    /// <summary>
    /// 修改PK状态
    /// </summary>
    public void RequestUpdatePKStatus(PKInfo pkInfo, PKStatus status, Action<PKInfo> callback)
    {
        // Both overloads share one action object and its setup, so whichever call runs last owns
        // onReceive.
        InitUpdatePKStatus();
        action_updatePKStatus.onReceive = callback;
        // This overload sends the new status with the match. The overload below sends only the
        // match, which its summary describes as marking the result read.
        action_updatePKStatus.SetParameter(pkInfo, status);
        action_updatePKStatus.Run();
    }

    /// <summary>
    /// 阅读PK结果
    /// </summary>
    public void RequestUpdatePKStatus(PKInfo pkInfo, Action<PKInfo> callback)
    {
        InitUpdatePKStatus();
        action_updatePKStatus.onReceive = callback;
        action_updatePKStatus.SetParameter(pkInfo);
        action_updatePKStatus.Run();
    }

    /// <summary>
    /// Shared lazy setup for both RequestUpdatePKStatus overloads, binding the three
    /// PublicUIManager handlers once.
    /// </summary>
    private void InitUpdatePKStatus()
    {
        if (action_updatePKStatus == null)
        {
            action_updatePKStatus = new ActionUpdatePKStatus();
            action_updatePKStatus.onError = PublicUIManager.instance.OnActionError;
            action_updatePKStatus.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_updatePKStatus.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }
    }

    /// <summary>
    /// PK详情
    /// </summary>
    public void RequestGetPKInfoDetail(int pkId, Action<PKInfo> callback)
    {
        if (action_getPKInfoDetail == null)
        {
            action_getPKInfoDetail = new ActionGetPKInfoDetail();
            action_getPKInfoDetail.onError = PublicUIManager.instance.OnActionError;
            action_getPKInfoDetail.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_getPKInfoDetail.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_getPKInfoDetail.onReceive = callback;
        action_getPKInfoDetail.SetParameter(pkId);
        action_getPKInfoDetail.Run();
    }

    /// <summary>
    /// PK记录; errors go to the list's handler (it finishes its pull-to-refresh)
    /// </summary>
    public void RequestPKRecordList(PKType type, int page, int size, Action<int, PKInfo[], int, int> callback, Action<string, string> errorCallback)
    {
        // Like the waiting list below, this action leaves onError to the caller, so a failed page
        // load reaches the list's own handler instead of the generic alert.
        if (action_pkRecordList == null)
        {
            action_pkRecordList = new ActionPKRecordList();
            action_pkRecordList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_pkRecordList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_pkRecordList.onError = errorCallback;
        action_pkRecordList.onReceive = callback;
        // page and size are passed straight through. The callback receives an int, the records and
        // two more ints, as the action reports them.
        action_pkRecordList.SetParameter(type, page, size);
        action_pkRecordList.Run();
    }

    /// <summary>
    /// 和一个好友之间等待应战的PK
    /// </summary>
    public void RequestWaitingPKList(string userId, int page, int size, Action<int, PKInfo[], int, int> callback, Action<string, string> errorCallback)
    {
        if (action_waitingPKList == null)
        {
            action_waitingPKList = new ActionWaitingPKList();
            action_waitingPKList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_waitingPKList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }

        action_waitingPKList.onError = errorCallback;
        action_waitingPKList.onReceive = callback;
        action_waitingPKList.SetParameter(userId, page, size);
        action_waitingPKList.Run();
    }

    /// <summary>
    /// Invoked by the check-card action. It checks for subscribers first, because invoking an event
    /// with none attached would throw.
    /// </summary>
    private void OnLackCrystal(string title, string msg)
    {
        if (onLackCrystal != null)
        {
            onLackCrystal(title, msg);
        }
    }

    private void OnLackHealth(string title, string msg)
    {
        if (onLackHealth != null)
        {
            onLackHealth(title, msg);
        }
    }
}
