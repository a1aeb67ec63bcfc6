/*
 * Shows a single feedback or appeal message together with the reply to it. ShowReply clears the
 * four text fields, shows the panel and records the message type. It then requests the reply
 * through the action that matches that type. Both actions deliver to OnActionFeedbackReply, which
 * writes the times into the titles and words the message title according to messageType.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Model;

/// <summary>
/// 意见反馈回复界面
/// </summary>
public class UIPanelFeedbackReply : UIPanel
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button btn_close;
    /// <summary>
    /// 标题回复文本
    /// </summary>
    public Text txt_title_reply;
    /// <summary>
    /// 回复文本
    /// </summary>
    public Text txt_reply;
    /// <summary>
    /// 标题信息文本
    /// </summary>
    public Text txt_title_message;
    /// <summary>
    /// 信息文本
    /// </summary>
    public Text txt_message;
    /// <summary>
    /// 信息类型
    /// </summary>
    public MessageType messageType;

    /// <summary>
    /// 意见反馈回复动作
    /// </summary>
    ActionFeedbackReply action_feedbackReply;
    /// <summary>
    /// 申诉回复
    /// </summary>
    ActionAppealReply action_appealReply;

    /// <summary>
    /// 请求反馈回复
    /// </summary>
    /// <param name="msgId">消息Id</param>
    private void RequestFeedbackReply(int msgId)
    {
        PublicUIManager.instance.ShowLoading();

        if (action_feedbackReply == null)
        {
            action_feedbackReply = new ActionFeedbackReply();
            action_feedbackReply.onError = PublicUIManager.instance.OnActionError;
            action_feedbackReply.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_feedbackReply.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_feedbackReply.onReceive = OnActionFeedbackReply;
        }

        action_feedbackReply.SetParameter(msgId);
        action_feedbackReply.Run();
    }

    /// <summary>
    /// 请求申诉回复
    /// </summary>
    /// <param name="msgId">消息Id</param>
    private void RequestAppealReply(int msgId)
    {
        PublicUIManager.instance.ShowLoading();

        if (action_appealReply == null)
        {
            action_appealReply = new ActionAppealReply();
            action_appealReply.onError = PublicUIManager.instance.OnActionError;
            action_appealReply.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_appealReply.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            // This action shares the feedback handler, and the messageType recorded in ShowReply
            // decides the wording.
            action_appealReply.onReceive = OnActionFeedbackReply;
        }

        action_appealReply.SetParameter(msgId);
        action_appealReply.Run();
    }

    /// <summary>
    /// 反馈或申诉回复的响应方法
    /// </summary>
    private void OnActionFeedbackReply(string message, DateTime messageTime, string reply, DateTime replyTime)
    {
        PublicUIManager.instance.CloseLoading();
        // Times use the pattern yyyy-MM-dd HH:mm on a 24-hour clock, so five past two in the
        // afternoon shows as 14:05.
        txt_title_reply.text = string.Format("爱魔数于 {0} 回复：", replyTime.ToString("yyyy-MM-dd HH:mm"));
        txt_reply.text = reply;

        // Appeals get the appeal wording, and any other type gets the wording for a written
        // message.
        if (messageType == MessageType.Appeal)
        {
            txt_title_message.text = string.Format("我在 {0} 申诉：", messageTime.ToString("yyyy-MM-dd HH:mm"));
        }
        else
        {
            txt_title_message.text = string.Format("我在 {0} 写到：", messageTime.ToString("yyyy-MM-dd HH:mm"));
        }

        txt_message.text = message;
    }

    /// <summary>
    /// 显示回复
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="id">Id</param>
    public void ShowReply(MessageType type, int id)
    {
        // Clearing first keeps the previous message off screen while the new request is running.
        txt_title_message.text = string.Empty;
        txt_message.text = string.Empty;
        txt_title_reply.text = string.Empty;
        txt_reply.text = string.Empty;
        Show();

        // Set before the request starts, because the reply handler reads it to word the title.
        messageType = type;
        // Any type other than Feedback or Appeal sends no request, so the fields stay empty and no
        // loading indicator is shown.
        switch (messageType)
        {
            //根据消息类型发起制定的请求
            case MessageType.Feedback:
                RequestFeedbackReply(id);
                break;

            case MessageType.Appeal:
                RequestAppealReply(id);
                break;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (action_feedbackReply != null)
        {
            action_feedbackReply.RemoveAllAction();
        }
        if (action_appealReply != null)
        {
            action_appealReply.RemoveAllAction();
        }
    }

}
