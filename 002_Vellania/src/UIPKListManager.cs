/*
 * Runs the PK screen, with three tabs (invitee, history, select friend), a waiting-list panel for
 * one chosen friend and a no-record placeholder. Each list panel gets the same callbacks from
 * Start. Their page requests come back here and go out through pkAPI, which hands results straight
 * to the panel. OnPKRecordList then switches the placeholder and the red-dot badges. friendCount,
 * set through SetFriendCount or ShowPKType, decides whether an empty result shows the no-friend or
 * the no-record placeholder, so it should be set before lists load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Model;

public class UIPKListManager : UIPanel
{
	public PKAPI pkAPI;

	public ToggleGraphics tog_invitee;
	public Image img_inviteeRed;
	public UIPanelPKList panel_inviee;

	public ToggleGraphics tog_history;
	public Image img_historyRed;
	public UIPanelPKList panel_history;

	public ToggleGraphics tog_selectFriend;
	public Image img_selectFriendRed;

	public UIPanelSelectFriendPK panel_selectFriendPK;

	public UIPanelPKWaitList panel_wait;

	public UIPanelPKNoRecord panel_noRecord;

	/// <summary>
	/// Hooks for the owner. Continue on any list raises onStartPK, and Again raises onClickAgain.
	/// The other three are handed straight to the panels.
	/// </summary>
	public Action<PKInfo> onStartPK;
	public Action<PKInfo> onClickShow;
	public Action<PKInfo> onClickAgain;
	public Action<PKInfo, PKStatus> onClickUpdateStatus;
	public Action<User, GameUser> onClickUser;

	private int friendCount = 0;
	private User selectFriend;

	#region implemented abstract members of UIPanel

	protected override void Start ()
	{
		base.Start ();
		panel_inviee.onClickContinue = OnClickContinue;
		panel_inviee.onClickAgain = OnClickAgain;
		panel_inviee.onGetUnread = OnGetUnread;
		panel_inviee.onRequestPKRecordList = RequestPKRecordList;
		// Delegate fields are copied here by value, so onClickShow, onClickUpdateStatus and
		// onClickUser must be assigned before Start runs. A later reassignment never reaches the
		// panels.
		panel_inviee.onClickShow = onClickShow;
		panel_inviee.onClickUpdateStatus = onClickUpdateStatus;
		panel_inviee.onClickUser = onClickUser;
		panel_inviee.onReceivePKRecordList = OnPKRecordList;
		tog_invitee.onValueChanged.AddListener (OnInvieeChanged);

		panel_history.onClickContinue = OnClickContinue;
		panel_history.onClickAgain = OnClickAgain;
		panel_history.onGetUnread = OnGetUnread;
		panel_history.onRequestPKRecordList = RequestPKRecordList;
		panel_history.onClickShow = onClickShow;
		panel_history.onClickUpdateStatus = onClickUpdateStatus;
		panel_history.onClickUser = onClickUser;
		panel_history.onReceivePKRecordList = OnPKRecordList;
		tog_history.onValueChanged.AddListener (OnHistoryChanged);

		panel_selectFriendPK.onClickWaitPKList = ShowPanelWaitPKList;

		tog_selectFriend.onValueChanged.AddListener (OnSelectFriend);

		panel_wait.onClickContinue = OnClickContinue;
		panel_wait.onClickAgain = OnClickAgain;
		panel_wait.onGetUnread = OnGetUnread;
		panel_wait.onRequestPKRecordList = RequestWaitingPKList;
		panel_wait.onClickShow = onClickShow;
		panel_wait.onClickUpdateStatus = onClickUpdateStatus;
		panel_wait.onClickUser = onClickUser;
		panel_wait.onReceivePKRecordList = OnPKRecordList;
		// Uses += rather than =, so any other onActive subscribers stay attached.
		panel_wait.onActive += OnWaitPanelActive;

		// Badges start from the cached unread counts and are overwritten by each later list
		// response.
		img_inviteeRed.enabled = GameData.unreadCount.pkInviteeCount > 0;
		img_historyRed.enabled = GameData.unreadCount.pkHistoryCount > 0;
	}

	#endregion

	/// <summary>
	/// With zero friends the no-friend placeholder is shown and an open select-friend panel is
	/// closed. With friends the placeholder is hidden, and the select-friend panel reopens only if
	/// its tab is already on.
	/// </summary>
	public void SetFriendCount(int friendCount)
	{
		this.friendCount = friendCount;
		if (friendCount > 0) {
			panel_noRecord.SetActive (false);
			if (tog_selectFriend.isOn) {
				panel_selectFriendPK.SetActive (true);
			}
		} else {
			panel_noRecord.ShowPanelNoFriend ();
			if (panel_selectFriendPK.activeSelf) {
				panel_selectFriendPK.Close ();
			}
		}
	}

	/// <summary>
	/// The panels are not shown directly. Turning a toggle on lets its onValueChanged listener show
	/// and refresh the matching panel. Any other PKType leaves the tabs unchanged.
	/// </summary>
	public void ShowPKType(PKType type, int friendCount)
	{
		SetFriendCount (friendCount);
		switch (type) {
		case PKType.Invitee:
			tog_invitee.isOn = true;
			break;
		case PKType.SelectFriend:
			tog_selectFriend.isOn = true;
			break;
		case PKType.History:
			tog_history.isOn = true;
			break;
		}
	}

	/// <summary>
	/// Must be run as a coroutine. It waits for two frame ends, so the listeners added in Start are
	/// in place before the toggle changes.
	/// </summary>
	public IEnumerator WaitShowPKType(PKType type, int friendCount)
	{
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		ShowPKType (type, friendCount);
	}

	public IEnumerator WaitShowSelectFriend()
	{
		yield return new WaitForEndOfFrame ();
		// A toggle that is already on is not set again. Instead its listener is invoked by hand,
		// so the panel still reopens and reruns the empty search.
		if (tog_selectFriend.isOn) {
			tog_selectFriend.onValueChanged.Invoke (true);
		} else {
			tog_selectFriend.isOn = true;
		}
	}

	private void OnInvieeChanged(bool isOn)
	{
		panel_inviee.SetActive (isOn);
		if (isOn) {
			// Each time the tab turns on, the list is refreshed and the placeholder is closed.
			// OnPKRecordList shows the placeholder again if the new result is empty.
			panel_inviee.OnHeaderRefreshing ();
			if (panel_noRecord.activeSelf) {
				panel_noRecord.Close ();
			}
		}
	}

	private void OnHistoryChanged(bool isOn)
	{
		panel_history.SetActive (isOn);
		if (isOn) {
			panel_history.OnHeaderRefreshing ();
			if (panel_noRecord.activeSelf) {
				panel_noRecord.Close ();
			}
		}
	}

	private void OnSelectFriend(bool isOn)
	{
		Debug.Log ("OnSelectFriend: " + isOn);
		panel_selectFriendPK.SetActive (isOn);
		if (isOn) {
			panel_selectFriendPK.SeachFriend (string.Empty);
			if (panel_noRecord.activeSelf) {
				panel_noRecord.Close ();
			}
		}
		// Any change on the select-friend tab, on or off, also hides the waiting list.
		if (panel_wait.activeSelf) {
			panel_wait.SetActive (false);
		}
	}

	/// <summary>
	/// On the select-friend tab, the waiting list and the friend picker are mutually exclusive:
	/// opening one hides the other.
	/// </summary>
	private void OnWaitPanelActive(bool active)
	{
		if (tog_selectFriend.isOn) {
			panel_selectFriendPK.SetActive (!active);
		}
	}

	private void OnClickContinue(PKInfo info)
	{
		if (onStartPK != null) {
			onStartPK (info);
		}
	}

	public void OnClickAgain(PKInfo info)
	{
		if (onClickAgain != null) {
			onClickAgain (info);
		}
	}

	/// <summary>
	/// Only Invitee and History have badges, so counts for other types are ignored.
	/// </summary>
	private void OnGetUnread(PKType type, int unread)
	{
		switch (type) {
		case PKType.Invitee:
			img_inviteeRed.enabled = unread > 0;
			break;
		case PKType.History:
			img_historyRed.enabled = unread > 0;
			break;
		}
	}

	/// <summary>
	/// Passes the update to all three lists so the record shows the same state in each.
	/// </summary>
	public void OnUpdatePKInfo(PKInfo info)
	{
		panel_inviee.OnUpdatePKInfo (info);
		panel_history.OnUpdatePKInfo (info);
		panel_wait.OnUpdatePKInfo (info);
	}

	private void ShowPanelWaitPKList(User user)
	{
		// The chosen friend is kept for the paging overload of RequestWaitingPKList.
		selectFriend = user;
		panel_wait.Show ();
		panel_wait.OnHeaderRefreshing ();
	}

	private void RequestPKRecordList(UIPanelPKList panelPK, int page, int size)
	{
		bool showLoading = true;
		// Page 1 is first filled from the local GameDB cache. The spinner appears only if that
		// cache is empty, but the server request is sent either way. For example, five cached rows
		// for page 1 mean no spinner, while page 2 always shows one.
		if (page == 1) {
			PKInfo[] infoArray = GameDB.GetPKInfoArray(panelPK.type,GameArchive.GetUserId(), page, size);
			panelPK.LoadPKInfoList (page, infoArray, 0,0);
			showLoading = infoArray.Length == 0;
		} 
		if (showLoading) {
			PublicUIManager.instance.ShowLoading ();
		}
		pkAPI.RequestPKRecordList (panelPK.type, page, size, panelPK.OnReceivePKRecordList, panelPK.OnReceivePKRecordListError);
	}

	private void OnPKRecordList(PKType type, List<PKInfo> infoArray, int inviteeUnread, int historyUnread)
	{
		// An empty or null list shows the no-friend placeholder when friendCount is 0. Otherwise
		// it shows no-record text chosen by type, and for SelectFriend the waiting list is also
		// closed.
		if (infoArray == null || infoArray.Count == 0) {
			if(friendCount == 0)
			{
				panel_noRecord.ShowPanelNoFriend();
			}else{
				panel_noRecord.ShowPanelNoRecord();
				if (type == PKType.SelectFriend) {
					panel_noRecord.SetNoRecordText ("您还没有发起PK，\n快找好朋友一起去PK吧。");
					panel_wait.Close ();
				} else {
					panel_noRecord.SetNoRecordText ("还没有好朋友邀请您PK，\n快找他们去PK吧。");
				}
			}
		} else {
			panel_noRecord.Close ();
		}
		img_inviteeRed.enabled = inviteeUnread > 0;
		img_historyRed.enabled = historyUnread > 0;
	}

	public void RequestWaitingPKList(string userId, int page, int size)
	{
		PublicUIManager.instance.ShowLoading ();
		pkAPI.RequestWaitingPKList (userId, page, size, panel_wait.OnReceivePKRecordList, panel_wait.OnReceivePKRecordListError);
	}

	/// <summary>
	/// The panel argument is ignored. The friend comes from selectFriend, so ShowPanelWaitPKList
	/// must have run first.
	/// </summary>
	private void RequestWaitingPKList(UIPanelPKList panelPK, int page, int size)
	{
		RequestWaitingPKList (selectFriend.id, page, size);
	}
}
