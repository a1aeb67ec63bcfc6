/*
 * Loads the monster list with an authenticated GET that has no parameters and returns it as a
 * Monster array.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionMonsterList : BaseAction <Monster[]>
{
    public ActionMonsterList() { }

    protected override HttpTask ToTask()
    {
        // With no SetParameter, a new instance can be sent directly, because the user id is
        // resolved when ToTask runs.
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Monster/MonsterList";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The parsed monsters go straight to OnReceive without any GameDB update.
        OnReceive(LitJsonUtils.ParseMonsterArray(data["monsterList"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseMonsterArray((ArrayList)hash["monsterList"]));
    }
}
