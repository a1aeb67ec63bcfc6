/*
 * Lets the player submit an appeal reason for a card. Show stores the card id and questions, and
 * the submit button trims the typed reason and sends it through a lazily built action. The reply
 * appears in an alert whose buttons run onBack and onNext. The last accepted reason is remembered,
 * so the same text is not sent twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class UIPanelAppeal : UIPanel
{
    public Button btn_close;
    public InputField inp_appeal;
    public Button btn_submit;

    public UnityAction onBack;
    public UnityAction onNext;

    private int cardId;
    private string reason;
    private string questions;
    private string appealedReason;

    ActionAppeal action_appeal;

    protected override void Start()
    {
        base.Start();
        btn_close.onClick.AddListener(OnClickClose);
        btn_submit.onClick.AddListener(OnClickSubmit);
    }

    void Update()
    {

    }

    void OnClickClose()
    {
        // Hiding clears the typed text, but the remembered appealed reason and the card id stay.
        this.SetActive(false);
        inp_appeal.text = string.Empty;
    }

    void OnClickSubmit()
    {
        RequestAppeal();
    }

    public void Show(int cardId, string questions)
    {
        SetActive(true);
        this.cardId = cardId;
        this.questions = questions;
        Debug.Log("questions:" + questions);
    }

    void RequestAppeal()
    {
        reason = inp_appeal.text.Trim();
        if (string.IsNullOrEmpty(reason))
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "请输入申诉理由", true, false, null, null, "确定", "取消");
            return;
        }
        // The action is built once and reused, and its callbacks are wired only on first use.
        if (action_appeal == null)
        {
            action_appeal = new ActionAppeal();
            action_appeal.onError = PublicUIManager.instance.OnActionError;
            action_appeal.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_appeal.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_appeal.onReceive = OnActionAppeal;
        }
        // Resubmitting the reason of an appeal already accepted sends nothing.
        if (!reason.Equals(appealedReason))
        {
            action_appeal.SetParameter(cardId, reason, questions);
            action_appeal.Run();
        }
    }

    void OnActionAppeal(string msg)
    {
        // Stores the reason the action sent, so submitting identical text again sends nothing. The
        // alert's two buttons run the callbacks set by the owner.
        appealedReason = action_appeal.reason;
        PublicUIManager.instance.ShowAlert(string.Empty, msg, true, true, onBack, onNext, "返回", "继续闯关");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_appeal != null)
        {
            action_appeal.RemoveAllAction();
        }
    }
}
