using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Checks the player in for today; the server grants that day's reward. No parameters are sent and
/// the reply carries no payload.
/// </summary>
public class ActionCheckIn : BaseAction
{
    public ActionCheckIn() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/User/CheckIn";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }
}
