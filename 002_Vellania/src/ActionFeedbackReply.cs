/*
 * Fetches a message and its reply, with their times, by GET with one msgId parameter, and passes
 * them to listeners as four values. The endpoint comes from the virtual commandType, so a subclass
 * reuses the request and both parsers by overriding only that property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Fetches the reply to the player's feedback that a message (by its id) announces: the player's
/// text and time, the reply and its time.
/// </summary>
public class ActionFeedbackReply : BaseAction<string, DateTime, string, DateTime>
{
    int msgId;

    public ActionFeedbackReply() { }

    public void SetParameter(int msgId)
    {
        userId = GameArchive.GetUserId();
        this.msgId = msgId;
    }

    /// <summary>
    /// ToTask reads this for both the endpoint path and the UrlManager lookup.
    /// </summary>
    protected virtual string commandType
    {
        get { return "/Feedback/GetFeedbackReply"; }
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = commandType;
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("msgId", msgId));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // Missing or empty fields give "" and DateTime.MinValue here.
        OnReceive(data.OptString("message"), data.OptDateTime("messageTime"), data.OptString("reply"), data.OptDateTime("replyTime"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Here a missing field gives "" or DateTime.MinValue, but an empty date string throws
        // FormatException. Dates are parsed in the current culture, unlike OptDateTime.
        OnReceive(Convert.ToString(hash["message"]), Convert.ToDateTime(hash["messageTime"]), Convert.ToString(hash["reply"]), Convert.ToDateTime(hash["replyTime"]));
    }
}
