using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Looks, with the SMS code sent to another phone number of the player's, for the crystals of the
/// account that number belongs to; the reply gives how many can be moved and that account's id.
/// </summary>
public class ActionFindCrystal : BaseAction<int, string>
{
    string phoneNumber;
    string captcha;

    public ActionFindCrystal() { }

    public void SetParameter(string phoneNumber, string captcha)
    {
        userId = GameArchive.GetUserId();
        this.phoneNumber = phoneNumber;
        this.captcha = captcha;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/FindCrystal";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("phoneNumber", phoneNumber));
        ps.Add(new HttpParameter("captcha", captcha));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(data.OptInt32("crystalNum"), data.OptString("sourceUserId"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(Convert.ToInt32(hash["crystalNum"]), Convert.ToString(hash["sourceUserId"]));
    }
}
