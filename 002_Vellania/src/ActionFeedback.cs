/*
 * Posts the feedback text that SetParameter stores to /Feedback/AddFeedback, as the content
 * parameter. Both parsers ignore the reply body and pass on result.message, which this class only
 * reads.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Sends the player's feedback text; listeners get the server's message text (the thanks shown).
/// </summary>
public class ActionFeedback : BaseAction<string>
{
    string content;

    public ActionFeedback() { }

    public void SetParameter(string content)
    {
        // userId is taken here rather than in ToTask, so it reflects the archive at the time
        // SetParameter runs.
        userId = GameArchive.GetUserId();
        this.content = content;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Feedback/AddFeedback";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("content", content));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The data is not read. result, which this class never sets, supplies the message.
        OnReceive(result.message);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(result.message);
    }
}
