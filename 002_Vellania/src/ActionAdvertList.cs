/*
 * Fetches the advert list with an authenticated GET that carries no parameters, and hands back the
 * parsed AdvertInfo array.
 */
using System.Collections;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionAdvertList : BaseAction <AdvertInfo[]>
{
    public ActionAdvertList() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/News/AdvertList";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        return task;
    }

    /// <summary>
    /// Both ParseReceive overloads read the same AdvertInfos key, one from LitJson data and one
    /// from a Hashtable, so the caller gets the same array from either response form.
    /// </summary>
    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseAdvertInfoArray(data["AdvertInfos"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseAdvertInfoArray((ArrayList)hash["AdvertInfos"]));
    }
}
