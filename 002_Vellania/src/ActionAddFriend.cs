/*
 * Sends a friend request. SetParameter stores the target id, note and add type, and ToTask packs
 * them into an authenticated POST to the AddFriend command.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

public class ActionAddFriend : BaseAction
{
    string acceptId;
    string applyNote;
    int addType;

    public ActionAddFriend() { }

    public void SetParameter(string targetId, string note, int type)
    {
        acceptId = targetId;
        applyNote = note;
        addType   = type;
    }

    protected override HttpTask ToTask()
    {
        // The user id is read from GameArchive when the task is built, not when parameters are
        // set, so it matches whoever is logged in at send time.
        userId = GameArchive.GetUserId();

        HttpTask task   = new HttpTask();
        task.commandType = "/Friendship/AddFriend";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("acceptId", acceptId));
        ps.Add(new HttpParameter("applyNote", applyNote));
        ps.Add(new HttpParameter("addType", addType));

        task.parameters = ps;

        return task;
    }
}
