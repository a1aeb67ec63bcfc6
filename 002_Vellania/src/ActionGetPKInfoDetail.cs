/*
 * Retrieves the full record of one PK by id and marks it as having its result read before handing
 * it to the caller.
 */
using System.Collections.Generic;
using Model;
using UnityEngine.Networking;

public class ActionGetPKInfoDetail : BaseAction <PKInfo>
{
    int pkId;

    public ActionGetPKInfoDetail() { }

    public void SetParameter(int pkId)
    {
        this.pkId = pkId;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/PK/GetPKInfoDetail";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("pkId", pkId));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        var pkInfo = LitJsonUtils.ParsePKInfoDetail(data["PKInfoDetail"]);
        // The flag is set on the client after parsing, so every PKInfo returned by this request
        // reports its result as read, whatever the response contained.
        pkInfo.isResultRead = true;
        OnReceive(pkInfo);
    }

    protected override void ParseReceive(System.Collections.Hashtable hash)
    {
        // The Hashtable path builds the object with ParsePKInfo, while the LitJson path uses
        // ParsePKInfoDetail.
        var pkInfo = JsonUtils.ParsePKInfo((System.Collections.Hashtable)hash["PKInfoDetail"]);
        pkInfo.isResultRead = true;
        OnReceive(pkInfo);
    }
}
