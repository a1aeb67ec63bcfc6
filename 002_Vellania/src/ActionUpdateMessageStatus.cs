/*
 * Posts a status update for one message, chosen by id, and returns the server's result message.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

public class ActionUpdateMessageStatus : BaseAction <string>
{
    int id;

    public ActionUpdateMessageStatus() { }

    public void SetParameter(int id)
    {
        this.id    = id;
    }

    protected override HttpTask ToTask()
    {
        // The user id is read here in ToTask, so SetParameter only needs to supply the message id.
        userId       = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Message/UpdateMsgStatus";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("id", id));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // Both overloads ignore the payload and forward result.message.
        OnReceive(result.message);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(result.message);

    }
}
