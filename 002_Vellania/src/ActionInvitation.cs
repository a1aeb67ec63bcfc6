using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Reports an invitation shared to friends; sends no parameters. The reply holds the player's HP and
/// crystal totals after the invite reward.
/// </summary>
public class ActionInvitation : BaseAction <int, int>
{
    public ActionInvitation() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Friendship/Invitation";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonExtension.OptInt32(data, "HP"), LitJsonExtension.OptInt32(data, "crystalNum"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(System.Convert.ToInt32(hash["HP"]), System.Convert.ToInt32(hash["crystalNum"]));
    }
}
