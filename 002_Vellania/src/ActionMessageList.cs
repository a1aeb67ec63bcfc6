/*
 * Fetches one page of the user's messages, stores the parsed MessageInfo array in GameDB, and then
 * passes the same array to OnReceive. The page index and size come from SetParameter and are sent
 * unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionMessageList : BaseAction <MessageInfo[]>
{
    int pageIndex;
    int pageSize;
    string city;
    public ActionMessageList() { }

    public void SetParameter(int page, int rows)
    {
        // The user id is taken when parameters are set, not when the task is built, so
        // SetParameter must be called first.
        userId     = GameArchive.GetUserId();
        pageIndex  = page;
        pageSize   = rows;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Message/GetAllMessage";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("pageIndex", pageIndex));
        ps.Add(new HttpParameter("pageSize", pageSize));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        MessageInfo[] infos = LitJsonUtils.ParseMessageInfoArray(data["MsgModels"]);

        // GameDB is updated before OnReceive, so handlers that look up messages in GameDB already
        // see this page.
        GameDB.UpdateMessageArray(infos);
        OnReceive(infos);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        MessageInfo[] infos = JsonUtils.ParseMessageInfoArray((ArrayList)hash["MsgModels"]);

        GameDB.UpdateMessageArray(infos);
        OnReceive(infos);
    }
}
