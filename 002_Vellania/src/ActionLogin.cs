/*
 * Sends the whole local User record to /User/Login by POST. Listeners get two views of the reply's
 * UserMsg array: the User objects and the GameUser objects. SetParameter must be called first: it
 * stores the user that ToTask reads field by field, and sets userId from that user's id. The
 * LitJson and Hashtable parsers do the same work on the two forms of the reply.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Logs a user in by its id or by the open id of a platform account; the reply lists the matching
/// users (none, one, or several linked accounts to choose from).
/// </summary>
public class ActionLogin : BaseAction<User[], GameUser[]>
{
    User user;

    public ActionLogin() { }

    public void SetParameter(User user)
    {
        this.user = user;
        // userId comes from the given user, not from GameArchive as in the other requests.
        userId = user.id;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/Login";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The id, the three open ids and their nicknames are all sent, followed by the profile
        // fields.
        ps.Add(new HttpParameter("id", user.id));
        ps.Add(new HttpParameter("openVELLANIA", user.openVELLANIA));
        ps.Add(new HttpParameter("openQQ", user.openQQ));
        ps.Add(new HttpParameter("openWeChat", user.openWeChat));
        ps.Add(new HttpParameter("nickName", user.nickname));
        ps.Add(new HttpParameter("vellaniaNickname", user.vellaniaNickname));
        ps.Add(new HttpParameter("qqNickname", user.qqNickname));
        ps.Add(new HttpParameter("wechatNickname", user.wechatNickname));
        ps.Add(new HttpParameter("avatarUrl", user.avatarUrl));
        ps.Add(new HttpParameter("sex", user.sex));
        ps.Add(new HttpParameter("age", user.age));
        ps.Add(new HttpParameter("phoneNumber", user.phoneNumber));
        ps.Add(new HttpParameter("school", user.school));
        ps.Add(new HttpParameter("className", user.className));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // Both arrays are built from the same UserMsg node.
        User[]     users    = LitJsonUtils.ParseUserArray(data["UserMsg"]);
        GameUser[] gameUser = LitJsonUtils.ParseGameUserArray(data["UserMsg"]);

        OnReceive(users, gameUser);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // The ArrayList cast throws InvalidCastException if UserMsg is not an array.
        User[]     users    = JsonUtils.ParseUserArray((ArrayList)hash["UserMsg"]);
        GameUser[] gameUser = JsonUtils.ParseGameUserArray((ArrayList)hash["UserMsg"]);

        OnReceive(users, gameUser);
    }
}
