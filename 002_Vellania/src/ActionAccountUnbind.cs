/*
 * Builds the POST request for /User/AccountUnbind. SetParameter stores the open id and bind type.
 * ToTask takes the user id from GameArchive at build time and sends openId, with the type as an
 * integer.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Unlinks a platform account (by its open id) from the logged-in game account.
/// </summary>
public class ActionAccountUnbind : BaseAction
{
    string openId;

    public BindType type { get; private set; }

    public ActionAccountUnbind() { }

    public void SetParameter(string openId, BindType type)
    {
        this.openId = openId;
        this.type = type;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/User/AccountUnbind";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // Unlike the bind request, no nickname is sent.
        ps.Add(new HttpParameter("openId", openId));
        ps.Add(new HttpParameter("type", (int)type));

        task.parameters = ps;

        return task;
    }
}
