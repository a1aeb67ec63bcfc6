/*
 * Loads the friend ranking for a chosen tag and returns each UserMsg entry parsed both as User and
 * as GameUser. Unlike the friend list request, the parsed users are not written to GameDB.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionRanking : BaseAction <User[], GameUser[]>
{
    int tag;

    public ActionRanking() { }

    public void SetParameter(int type)
    {
        // The id comes from the user object when parameters are set, so SetParameter must be
        // called before sending.
        userId = GameArchive.GetUser().id;
        tag = type;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/GetFriendRank";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The type argument given to SetParameter is sent under the key tag.
        ps.Add(new HttpParameter("tag", tag));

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
