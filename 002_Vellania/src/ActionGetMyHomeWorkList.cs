/*
 * Fetches one page of the current user's homework, filtered by status, and returns the MyTaskDatas
 * entries as a HomeWork array.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionGetMyHomeWorkList : BaseAction <HomeWork[]>
{
    int status;
    int pageIndex;
    int pageSize;

    public ActionGetMyHomeWorkList() { }


    public void SetParameter(HomeWorkStatus status, int pageIndex, int pageSize)
    {
        // The user id is captured here, so SetParameter has to run before the task is built.
        userId = GameArchive.GetUserId();
        // The enum is cast to int and clamped to the range -1 to 1, so only three status values
        // reach the request. For example, 2 is sent as 1 and -3 as -1.
        this.status    = UnityEngine.Mathf.Clamp((int)status, -1, 1);
        this.pageIndex = pageIndex;
        this.pageSize  = pageSize;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Task/GetMyTask";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // pageIndex and pageSize are passed through without any bounds check, unlike the clamped
        // status.
        ps.Add(new HttpParameter("status", status));
        ps.Add(new HttpParameter("pageIndex", pageIndex));
        ps.Add(new HttpParameter("pageSize", pageSize));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseHomeWorkArray(data["MyTaskDatas"]));

    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseHomeWorkArray((ArrayList)hash["MyTaskDatas"]));

    }
}
