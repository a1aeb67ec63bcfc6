/*
 * Runs the message scene, where the close buttons, the escape key and each sub-panel's onClose all
 * lead to OnClickBack. The reply and find-crystal panels push themselves through
 * PushAndHideCurrent when shown. Crystal search opens only for a user with a verified phone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIMessageManager : Scene
{
	public UIPanelMessage panel_message;
	public UIPanelFeedbackReply panel_feedbackReply;
	public UIPanelFindCrystal panel_findCrystal;

    private static Action fs;

    private void Start()
	{
		PublicUIManager.instance.onClickEscape += OnClickEscape;
		onLastBack = LevelManager.GotoStartMenu;
		SetBackgroundPanel (panel_message);
		panel_message.btn_close.onClick.AddListener (OnClickBack);
		panel_feedbackReply.btn_close.onClick.AddListener (OnClickBack);
		panel_message.btn_findCrystal.onClick.AddListener (OnClickFindCrystal);
		panel_message.onShowReply = panel_feedbackReply.ShowReply;
		panel_findCrystal.onShowPanel = PushAndHideCurrent;
		panel_feedbackReply.onShowPanel = PushAndHideCurrent;
		panel_findCrystal.onClose = OnClickBack;
		panel_feedbackReply.onClose = OnClickBack;

	}

	private void Update()
	{
    }

	private void OnClickFindCrystal()
	{
		// Both checks must pass: the stored number must match RegexTool's phone check and
		// phoneVerified must be set. Otherwise an alert is shown, with GotoPhoneVerifies passed as
		// one of its callbacks.
		if (RegexTool.CheckPhone (GameArchive.GetUser ().phoneNumber) && GameArchive.GetUser ().phoneVerified) {
			panel_findCrystal.Show ();
		} else {
			PublicUIManager.instance.ShowAlert (string.Empty, "您还没有绑定手机号，需要绑定手机号后才能查找水晶", true, true, null, GotoPhoneVerifies, "取消", "验证手机");
		}
	}

	private void GotoPhoneVerifies()
	{
		LevelManager.GotoPhoneVerifies (false);
	}


	private void OnClickEscape()
	{
		OnClickBack ();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		// The handler is removed from the shared PublicUIManager instance so escape presses stop
		// reaching this destroyed scene.
		PublicUIManager.instance.onClickEscape -= OnClickEscape;
	}
}
