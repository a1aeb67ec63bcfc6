/*
 * Runs the phone step. The user requests a captcha for a phone number, which locks the captcha
 * button behind a 120-second countdown, then submits phone and captcha. isOnlyPhoneVerifies picks
 * the request: binding the phone, whose reply goes to onBindPhone, or verifying it, whose reply
 * leads to onNextStep with the phone. Errors from either request reset the captcha field and show
 * the server's alert. The three request objects are built on first use and stripped of their
 * callbacks in OnDestroy.
 */
using System;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelPhoneVerifies : UIPanel {
	public InputField inp_phone;
	public InputField inp_captcha;
	public Button btn_captcha;
	public Text txt_captchaBtnName;
	public Button btn_submit;
	public Button btn_ignore;
	/// <summary>
	/// isCountDown and countDown drive the captcha button label in Update, with countDown holding
	/// the seconds left.
	/// </summary>
	private bool isCountDown;
	private float countDown;
	public Action<User[], GameUser[], int> onBindPhone;
	public Action<string> onNextStep;
	private bool isShowIgnore;
	/// <summary>
	/// Set from outside. It chooses bind versus verify on submit, and start menu versus skip on
	/// ignore.
	/// </summary>
	public bool isOnlyPhoneVerifies;
	/// <summary>
	/// Phone number that passed validation in the last submit. OnPhoneVerify passes it to
	/// onNextStep.
	/// </summary>
	private string phone;
	private ActionGetCaptcha action_getCaptcha;
	private ActionBindPhone action_bindPhone;
	private ActionPhoneVerify action_phoneVerify;

	protected override void Start() {
		base.Start();

		btn_captcha.onClick.AddListener(RequestCaptcha);
		btn_submit.onClick.AddListener(OnClickSubmit);
		btn_ignore.onClick.AddListener(OnClickIgnore);

		isCountDown = false;
		isShowIgnore = false;
		// isShowIgnore is false here, so the ignore button starts hidden with submit centred.
		SetButtonPosition(isShowIgnore);
	}

	protected override void OnEnable() {
		base.OnEnable();

		// Each time the panel is shown, the countdown stops and both fields are cleared.
		InitCaptcha(string.Empty);
	}

	private void InitCaptcha(string _phone) {
		isCountDown = false;
		txt_captchaBtnName.text = "获取验证码";
		btn_captcha.interactable = true;
		inp_captcha.text = string.Empty;
		inp_phone.text = _phone;
	}

	private void SetButtonPosition(bool _isShowIgnore) {
		btn_ignore.gameObject.SetActive(_isShowIgnore);

		RectTransform submitTransform = (RectTransform)btn_submit.transform;
		RectTransform ignoreTransform = (RectTransform)btn_ignore.transform;

		// With ignore shown, submit's left edge sits at x 10 and ignore's right edge at x -10.
		// That places them side by side with a 20-unit gap around the anchor; otherwise submit is
		// centred on it.
		if (_isShowIgnore) {
			submitTransform.pivot = new Vector2(0, 0);
			ignoreTransform.pivot = new Vector2(1, 0);
			submitTransform.anchoredPosition = new Vector2(10, 45);
			ignoreTransform.anchoredPosition = new Vector2(-10, 45);
		}
		else {
			submitTransform.pivot = new Vector2(0.5f, 0);
			submitTransform.anchoredPosition = new Vector2(0, 45);
		}
	}

	private void Update() {
		if (isCountDown) {
			countDown -= Time.deltaTime;
			if (countDown < 0) {
				isCountDown = false;
				txt_captchaBtnName.text = "获取验证码";
				btn_captcha.interactable = true;
			}
			else {
				// F0 rounds, so 119.6 seconds left shows as 120. Once countDown drops below 0, the
				// button is enabled again.
				txt_captchaBtnName.text = string.Format("({0})秒后可重新获取", countDown.ToString("F0"));
			}
		}
	}

	private void RequestCaptcha() {
		if (RegexTool.CheckPhone(inp_phone.text)) {
			if (action_getCaptcha == null) {
				action_getCaptcha = new ActionGetCaptcha();
				action_getCaptcha.onError = PublicUIManager.instance.OnActionError;
				action_getCaptcha.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
			}

			// The countdown starts right after sending, without waiting for a reply.
			action_getCaptcha.SetParameter(inp_phone.text);
			action_getCaptcha.Run();
			OnGetCaptcha();
		}
		else {
			PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的手机号码", true, false);
		}
	}

	private void OnGetCaptcha() {
		isCountDown = true;
		countDown = 120;
		btn_captcha.interactable = false;
	}

	private void OnClickSubmit() {
		if (isOnlyPhoneVerifies) {
			RequestBindPhone(inp_phone.text, inp_captcha.text);
		}
		else {
			RequestPhoneVerify(inp_phone.text, inp_captcha.text);
		}
	}

	private void OnClickIgnore() {
		Debug.Log("OnClickIgnore.isOnlyPhoneVerifies=" + isOnlyPhoneVerifies);
		/// 只处理强制验证
		if (isOnlyPhoneVerifies) {
			LevelManager.GotoStartMenu();
		}
		else {
			OnNextStep(string.Empty);
		}
	}

	private void OnNextStep(string _phone) {
		if (onNextStep != null) {
			onNextStep(_phone);
		}
	}

	private void RequestBindPhone(string phoneNumber, string captcha) {
		if (RegexTool.CheckPhone(phoneNumber)) {
			phone = phoneNumber;
			// Only the length is checked, so any six characters pass.
			if (captcha.Length == 6) {
				if (action_bindPhone == null) {
					action_bindPhone = new ActionBindPhone();
					action_bindPhone.onError = OnActionPhoneVerifyError;
					action_bindPhone.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
					// onBindPhone is copied when the request object is first built, so a later
					// change to onBindPhone does not reach it.
					action_bindPhone.onReceive = onBindPhone;
				}
				action_bindPhone.SetParameter(phoneNumber, captcha);
				action_bindPhone.Run();
				// On failure, OnActionPhoneVerifyError closes this loading overlay.
				PublicUIManager.instance.ShowLoading();
			}
			else {
				PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的验证码", true, false);
			}
		}
		else {
			PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的手机号码", true, false);
		}
	}

	private void RequestPhoneVerify(string phoneNumber, string captcha) {
		if (RegexTool.CheckPhone(phoneNumber)) {
			phone = phoneNumber;
			if (captcha.Length == 6) {
				if (action_phoneVerify == null) {
					action_phoneVerify = new ActionPhoneVerify();
					action_phoneVerify.onError = OnActionPhoneVerifyError;
					action_phoneVerify.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
					action_phoneVerify.onReceive = OnPhoneVerify;
				}

				action_phoneVerify.SetParameter(phoneNumber, captcha);
				action_phoneVerify.Run();
				PublicUIManager.instance.ShowLoading();
			}
			else {
				PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的验证码", true, false);
			}
		}
		else {
			PublicUIManager.instance.ShowAlert(string.Empty, "请输入正确的手机号码", true, false);
		}
	}

	/// <summary>
	/// Shared by both requests. It closes loading, restarts the captcha state while keeping the
	/// typed phone, and shows the server's message.
	/// </summary>
	private void OnActionPhoneVerifyError(string title, string msg) {
		PublicUIManager.instance.CloseLoading();
		InitCaptcha(inp_phone.text);
		PublicUIManager.instance.ShowAlert(title, msg, true, false);
	}

	private void OnPhoneVerify() {
		OnNextStep(phone);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		/// 防止多实例同一协议
		if (action_getCaptcha != null) {
			action_getCaptcha.RemoveAllAction();
		}
		if (action_bindPhone != null) {
			action_bindPhone.RemoveAllAction();
		}
		if (action_phoneVerify != null) {
			action_phoneVerify.RemoveAllAction();
		}
	}
}
