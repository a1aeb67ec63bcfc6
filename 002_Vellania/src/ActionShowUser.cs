using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Fetches one user's profile and game stats (points, rescued animals, duel record); the reply's
/// UserMsg holds that user, parsed both as User and as GameUser.
/// </summary>
public class ActionShowUser : BaseAction <User, GameUser>
{
    string targetId;

    public ActionShowUser() { }

    public void SetParameter(string targetId)
    {
        userId = GameArchive.GetUserId();
        this.targetId = targetId;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/ShowUser";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("targetId", targetId));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseUser(data["UserMsg"][0]), LitJsonUtils.ParseGameUser(data["UserMsg"][0]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        Hashtable user = (Hashtable)((ArrayList)hash["UserMsg"])[0];
        OnReceive(JsonUtils.ParseUser(user), JsonUtils.ParseGameUser(user));
    }
}
