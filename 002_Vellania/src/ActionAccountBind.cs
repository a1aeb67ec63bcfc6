/*
 * Builds the POST request for /User/AccountBind from the open id, nickname and bind type that
 * SetParameter stores. ToTask reads the current user id from GameArchive when the task is built,
 * and sends the three values as openId, nickName and type.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Links a platform account (its open id and nickname) to the logged-in game account.
/// </summary>
public class ActionAccountBind : BaseAction
{
    string openId;
    string nickname;

    /// <summary>
    /// Readable from outside once SetParameter has set it.
    /// </summary>
    public BindType type { get; private set; }

    public ActionAccountBind() { }

    public void SetParameter(string openId, string nickname, BindType type)
    {
        this.openId = openId;
        this.nickname = nickname;
        this.type = type;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/User/AccountBind";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("openId", openId));
        ps.Add(new HttpParameter("nickName", nickname));
        // The BindType is sent as its integer value.
        ps.Add(new HttpParameter("type", (int)type));

        task.parameters = ps;

        return task;
    }
}
