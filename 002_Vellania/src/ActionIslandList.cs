/*
 * Loads the land list with an authenticated GET that carries no parameters and returns it as an
 * Island array.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionIslandList : BaseAction <Island[]>
{
    public ActionIslandList() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Land/LandList";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The response key is landList, in lower camel case, and it must match exactly in both
        // overloads.
        OnReceive(LitJsonUtils.ParseIslandArray(data["landList"]));

    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseIslandArray((ArrayList)hash["landList"]));

    }
}
