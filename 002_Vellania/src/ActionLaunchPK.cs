/*
 * Starts a PK challenge against a chosen invitee at a given card level through an authenticated
 * POST, and returns the PKInfo from the response.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionLaunchPK : BaseAction <PKInfo>
{
    string inviteeId;
    int cardLevel;

    public ActionLaunchPK() { }

    public void SetParameter(string inviteeId, int cardLevel)
    {
        this.inviteeId = inviteeId;
        this.cardLevel = cardLevel;
    }

    protected override HttpTask ToTask()
    {
        // The user id comes from GameArchive when the task is built. SetParameter only records the
        // invitee and the card level, so the order of the two calls does not affect the id.
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/PK/LaunchPK";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("inviteeId", inviteeId));
        ps.Add(new HttpParameter("cardLevel", cardLevel));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The challenge is read from the pkInfo key and passed on without being stored in GameDB.
        OnReceive(LitJsonUtils.ParsePKInfo(data["pkInfo"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParsePKInfo((Hashtable)hash["pkInfo"]));

    }
}
