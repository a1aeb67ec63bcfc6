/*
 * Searches users by name and returns the matches as two arrays, User and GameUser, both built from
 * the same UserMsg node. Search results stay out of GameDB and only the caller receives them.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionSearchFriend : BaseAction <User[], GameUser[]>
{
    string searchName;

    public ActionSearchFriend() { }

    public void SetParameter(string searchName)
    {
        // SetParameter records the user id as well as the name, so it must run before the task is
        // built.
        userId       = GameArchive.GetUser().id;
        this.searchName = searchName;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/SearchFriend";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The search text is sent exactly as given, with no trimming or check.
        ps.Add(new HttpParameter("searchName", searchName));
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
