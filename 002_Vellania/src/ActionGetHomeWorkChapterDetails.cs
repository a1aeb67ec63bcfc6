/*
 * Loads one homework chapter by id with an authenticated GET and returns two results together: the
 * chapter itself and its key detail records.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionGetHomeWorkChapterDetails : BaseAction <Chapter, ChapterKeyDetails[]>
{
    int chapterId;

    public ActionGetHomeWorkChapterDetails() { }

    public void SetParameter(int chapterId)
    {
        // The user id is captured in SetParameter, not in ToTask, so SetParameter has to be called
        // before the task is built.
        userId = GameArchive.GetUserId();
        this.chapterId = chapterId;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Task/GetMyTaskCharterByCharterId";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The chapterId field is sent under the charterId key, and the request carries no other
        // parameters.
        ps.Add(new HttpParameter("charterId", chapterId));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // CharterInfo becomes the Chapter and KeyDatas becomes the ChapterKeyDetails array, passed
        // to OnReceive in the order of the class's generic arguments.
        OnReceive(LitJsonUtils.ParseHomeWorkLandChapter(data["CharterInfo"]), LitJsonUtils.ParseChapterKeyDetailsArray(data["KeyDatas"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseHomeWorkLandChapter((Hashtable)hash["CharterInfo"]), JsonUtils.ParseChapterKeyDetailsArray((ArrayList)hash["KeyDatas"]));
    }
}
