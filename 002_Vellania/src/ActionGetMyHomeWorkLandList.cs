/*
 * Requests the current user's task chapters with an authenticated GET and returns them as a
 * HomeWorkLand array parsed from TaskCharters.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionGetMyHomeWorkLandList : BaseAction <HomeWorkLand[]>
{
    public ActionGetMyHomeWorkLandList() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Task/GetMyTaskCharter";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        // The parameter list is set to an empty list rather than left unset, because this request
        // sends no query values.
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // Both overloads map the TaskCharters key to the same HomeWorkLand array.
        OnReceive(LitJsonUtils.ParseHomeWorkLandArray(data["TaskCharters"]));

    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseHomeWorkLandArray((ArrayList)hash["TaskCharters"]));

    }
}
