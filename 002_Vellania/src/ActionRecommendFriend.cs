/*
 * Requests a page of recommended friends and returns the UserMsg entries parsed twice, as User and
 * as GameUser records. The results go straight to OnReceive without touching GameDB.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionRecommendFriend : BaseAction <User[], GameUser[]>
{
    int pageIndex;
    int pageSize;

    public ActionRecommendFriend() { }

    public void SetParameter(int page, int size)
    {
        // The user id is taken from GameArchive's user object here, so this call must come before
        // the task is built.
        userId       = GameArchive.GetUser().id;
        pageIndex    = page;
        pageSize     = size;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/RecommendFriend";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The page index and size are sent as given, with no lower bound, so a page of 0 is passed
        // through as 0.
        ps.Add(new HttpParameter("pageIndex", pageIndex));
        ps.Add(new HttpParameter("pageSize", pageSize));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        User[]     users    = LitJsonUtils.ParseUserArray(data["UserMsg"]);
        GameUser[] gameUser = LitJsonUtils.ParseGameUserArray(data["UserMsg"]);

        OnReceive(users, gameUser);

    }

    protected override void ParseReceive(Hashtable hash)
    {
        User[]     users    = JsonUtils.ParseUserArray((ArrayList)hash["UserMsg"]);
        GameUser[] gameUser = JsonUtils.ParseGameUserArray((ArrayList)hash["UserMsg"]);

        OnReceive(users, gameUser);

    }
}
