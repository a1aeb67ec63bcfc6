/*
 * Queries the current user's friends, optionally filtered by name, and parses each UserMsg entry
 * twice, once as User and once as GameUser. Both arrays are written into GameDB before OnReceive
 * fires, so handlers that read GameDB inside the callback already see the new data.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionGetMyFriend : BaseAction <User[], GameUser[]>
{
    string name;
    int type;//0: 获取我的好友，1：有PK次数的好友

    public ActionGetMyFriend() { }

    public void SetParameter(string searchName, int type)
    {
        name       = searchName;
        this.type  = type;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/GetMyFriend";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter> ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("name", name));

        // The single type value fills both isContainPKCount and type, so one choice sets both
        // parameters; for example, type 1 sends 1 for each.
        ps.Add(new HttpParameter("isContainPKCount", this.type));

        ps.Add(new HttpParameter("type", this.type));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The same UserMsg node feeds both parsers, so users and gameUser are built from the same
        // entries.
        User[]     users    = LitJsonUtils.ParseUserArray(data["UserMsg"]);
        GameUser[] gameUser = LitJsonUtils.ParseGameUserArray(data["UserMsg"]);

        GameDB.UpdateFullUserArray(users, gameUser);

        OnReceive(users, gameUser);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        User[]     users    = JsonUtils.ParseUserArray((ArrayList)hash["UserMsg"]);
        GameUser[] gameUser = JsonUtils.ParseGameUserArray((ArrayList)hash["UserMsg"]);

        GameDB.UpdateFullUserArray(users, gameUser);

        OnReceive(users, gameUser);
    }
}
