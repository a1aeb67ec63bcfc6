/*
 * Collects a feedback message and submits it to the server. RequestFeedback rejects empty or
 * whitespace-only text with an alert. Otherwise it shows the loading indicator and runs one
 * ActionFeedback that is built on first submit and then reused. The server's reply is shown in an
 * alert whose callback closes the panel, and Close clears the input so the next opening starts
 * empty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 意见反馈界面
/// </summary>
public class UIPanelFeedback : UIPanel
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button btn_close;
    /// <summary>
    /// 信息输入框
    /// </summary>
    public InputField inp_message;
    /// <summary>
    /// 提交按钮
    /// </summary>
    public Button btn_submit;

    /// <summary>
    /// 意见反馈动作
    /// </summary>
    ActionFeedback action_feedback;

    protected override void Start()
    {
        base.Start();

        btn_close.onClick.AddListener(Close);
        btn_submit.onClick.AddListener(RequestFeedback);
    }

    /// <summary>
    /// 请求意见反馈
    /// </summary>
    private void RequestFeedback()
    {
        // The trimmed text is both checked and sent, so leading and trailing spaces never reach
        // the server.
        string msg = inp_message.text.Trim();
        if (string.IsNullOrEmpty(msg))
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "反馈内容不能为空", true, false);
        }
        else
        {
            PublicUIManager.instance.ShowLoading();

            if (action_feedback == null)
            {
                action_feedback = new ActionFeedback();
                action_feedback.onError = PublicUIManager.instance.OnActionError;
                action_feedback.onNotLogin = PublicUIManager.instance.OnNotLogin;
                action_feedback.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
                action_feedback.onReceive = OnActionFeedback;
            }

            // The parameter is set before each Run because the action object is reused across
            // submissions.
            action_feedback.SetParameter(msg);
            action_feedback.Run();
        }
    }

    /// <summary>
    /// 意见反馈的响应方法
    /// </summary>
    private void OnActionFeedback(string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert(string.Empty, msg, true, false, Close);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public override void Close()
    {
        base.Close();
        inp_message.text = string.Empty;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (action_feedback != null)
        {
            action_feedback.RemoveAllAction();
        }
    }
}
