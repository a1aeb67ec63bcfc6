/*
 * Posts an UpdateUserNews command with no parameters for the current user, and returns the
 * server's result message.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

public class ActionUpdateUserNews : BaseAction <string>
{
    public ActionUpdateUserNews() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/News/UpdateUserNews";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();
        // An empty parameter list is attached, so the request identifies the user only through the
        // auth headers.
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // result.message is forwarded unchanged from both overloads.
        OnReceive(result.message);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(result.message);
    }
}
