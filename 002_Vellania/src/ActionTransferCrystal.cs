/*
 * Sends a request that moves a given number of crystals from another user's account to the
 * logged-in player's, and returns the two crystal counts from the reply. SetParameter stores the
 * count, the source id and the player's id that ToTask then sends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Moves count crystals from the account found by ActionFindCrystal to the player's; the reply
/// gives the player's new crystal total and the crystals added.
/// </summary>
public class ActionTransferCrystal : BaseAction<int, int>
{
    int count;
    string sourceUserId;

    public ActionTransferCrystal() { }

    public void SetParameter(int count, string sourceUserId)
    {
        userId = GameArchive.GetUserId();
        this.count = count;
        this.sourceUserId = sourceUserId;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/TransferCrystal";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The count goes under crystalNum, and the source user under sourceUserId.
        ps.Add(new HttpParameter("crystalNum", count));
        ps.Add(new HttpParameter("sourceUserId", sourceUserId));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(data.OptInt32("crystal"), data.OptInt32("addCrystal"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // A missing key gives 0 through Convert.ToInt32, so a reply without addCrystal reads as
        // nothing added.
        OnReceive(Convert.ToInt32(hash["crystal"]), Convert.ToInt32(hash["addCrystal"]));
    }
}
