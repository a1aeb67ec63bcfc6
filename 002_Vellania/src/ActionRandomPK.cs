/*
 * Asks the server to start a PK against a random opponent at the given card level, and returns the
 * resulting PKInfo.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionRandomPK : BaseAction <PKInfo>
{
    int cardLevel;

    public ActionRandomPK() { }

    public void SetParameter(int cardLevel)
    {
        this.cardLevel = cardLevel;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/PK/RandomPK";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // Only cardLevel is sent. Unlike ActionLaunchPK, this request carries no invitee id.
        ps.Add(new HttpParameter("cardLevel", cardLevel));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The PKInfo under pkInfo is returned without being saved to GameDB.
        OnReceive(LitJsonUtils.ParsePKInfo(data["pkInfo"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParsePKInfo((Hashtable)hash["pkInfo"]));

    }
}
