/*
 * Sends an authenticated GET with no parameters and parses the reply's single UserMsg object
 * twice, once as the account and once as the game record, then passes both to OnReceive in that
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Fetches the logged-in player: the account and the game record (points, crystals, duel counts);
/// no parameters are sent.
/// </summary>
public class ActionMe : BaseAction<User, GameUser>
{
    public ActionMe() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/User/Me";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseUser(data["UserMsg"]), LitJsonUtils.ParseGameUser(data["UserMsg"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // UserMsg must be a JSON object here because it is cast to Hashtable, whereas
        // ActionShowUser receives it as an array and takes element 0.
        OnReceive(JsonUtils.ParseUser((Hashtable)hash["UserMsg"]), JsonUtils.ParseGameUser((Hashtable)hash["UserMsg"]));
    }
}
