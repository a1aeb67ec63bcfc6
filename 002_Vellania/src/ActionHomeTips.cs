using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Fetches the main menu's unread counts (news, messages, lottery chances, animals to rescue, duels,
/// homework), whether the player has learned, and the newest version; no parameters are sent.
/// </summary>
public class ActionHomeTips : BaseAction<UnreadCount>
{
    public ActionHomeTips() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/User/HomeTips";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseUnreadCount(data));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseUnreadCount(hash));
    }
}
