/*
 * Requests one news item by id through an authenticated GET.
 */
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// It derives from the non-generic BaseAction and overrides no ParseReceive, so it delivers no
/// parsed payload of its own.
/// </summary>
public class ActionNewsDetail : BaseAction
{
    int id;

    public ActionNewsDetail() { }

    public void SetParameter(int id)
    {
        // The user id is captured here, so SetParameter must come before sending.
        userId = GameArchive.GetUserId();
        this.id = id;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/News/GetNewsInfo";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("id", id));
        task.parameters = ps;

        return task;
    }
}
