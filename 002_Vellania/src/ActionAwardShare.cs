/*
 * Builds an authenticated POST with an empty parameter list for the share reward, and hands either
 * reply form (LitJSON data or a Hashtable) to OnReceive with HP first, then crystals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Claims the reward of a share; the reply gives the player's HP and crystals after it.
/// </summary>
public class ActionAwardShare : BaseAction<int, int>
{
    protected override HttpTask ToTask()
    {
        // The user id is read when the task is built rather than in a SetParameter, so it belongs
        // to whoever is logged in at that moment.
        userId = GameArchive.GetUserId();
        HttpTask task    = new HttpTask();
        task.commandType = "/Share/AwardShare";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();
        task.parameters  = new List<HttpParameter>();
        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(data.OptInt32("HP"), data.OptInt32("crystalNum"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Convert.ToInt32 reads a missing key's null as 0.
        OnReceive(Convert.ToInt32(hash["HP"]), Convert.ToInt32(hash["crystalNum"]));
    }
}
