/*
 * Posts a reply to a friend request, identified by the applicant, the acceptor and the message id,
 * with the chosen status, and returns the server's result message. The status is kept in a public
 * property, so the caller can see which answer was sent once the reply arrives.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

public class ActionUpdateFriendStatus : BaseAction <string>
{
    string applyId;
    string acceptId;
    int    msgId;

    public ActionUpdateFriendStatus() { }

    public int status { get; private set; }

    public void SetParameter(string applyId, string acceptId, int status, int msgId)
    {
        userId       = GameArchive.GetUserId();
        this.applyId = applyId;
        this.acceptId   = acceptId;
        // The status is stored as given and, unlike the homework status, it is not clamped.
        this.status     = status;
        this.msgId      = msgId;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/UpdateFriendStatus";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("applyId", applyId));
        ps.Add(new HttpParameter("acceptId", acceptId));
        ps.Add(new HttpParameter("status", status));
        ps.Add(new HttpParameter("msgId", msgId));
        // refuseNote is always sent empty, so this action offers no way to supply refusal text.
        ps.Add(new HttpParameter("refuseNote", string.Empty));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The response body is not parsed. Both overloads forward result.message.
        OnReceive(result.message);

    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(result.message);

    }
}
