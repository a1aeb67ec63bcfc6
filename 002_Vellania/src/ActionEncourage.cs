/*
 * Posts an encouragement aimed at another user and passes the server's result message back to the
 * caller instead of parsing the response body.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

public class ActionEncourage : BaseAction <string>
{
    string targetId;

    public ActionEncourage() { }

    public void SetParameter(string targetId)
    {
        // This takes the id from the user object rather than GetUserId, and takes it here, so
        // SetParameter must run before the task is built.
        userId = GameArchive.GetUser().id;
        this.targetId = targetId;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/AddEncourage";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The stored targetId is sent under the content key, so the request has no parameter named
        // targetId.
        ps.Add(new HttpParameter("content", targetId));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(result.message);

    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(result.message);

    }
}
