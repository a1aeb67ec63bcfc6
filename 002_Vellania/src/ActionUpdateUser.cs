using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Updates the logged-in user's profile; the reply gives the crystals earned for each field filled
/// in for the first time. A partial user (the edit panel's changes) leaves out its null strings,
/// an age or sex of -1, and the credential type without its number.
/// </summary>
public class ActionUpdateUser : BaseAction<RewardInfo>
{
    User user;

    public ActionUpdateUser() { }

    public void SetParameter(User user)
    {
        userId = GameArchive.GetUserId();
        this.user = user;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/UpdateUser";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        Add(ps, "nickName", user.nickname);
        Add(ps, "avatarUrl", user.avatarUrl);
        Add(ps, "school", user.school);
        Add(ps, "className", user.className);
        Add(ps, "email", user.email);
        Add(ps, "phoneNumber", user.phoneNumber);
        Add(ps, "realName", user.realName);
        Add(ps, "credentialNumber", user.credentialNumber);
        if (user.age >= 0)
        {
            ps.Add(new HttpParameter("age", user.age));
        }
        if (user.sex >= 0)
        {
            ps.Add(new HttpParameter("sex", user.sex));
        }
        if (user.credentialNumber != null)
        {
            ps.Add(new HttpParameter("credentialType", (int)user.credentialType));
        }

        task.parameters = ps;

        return task;
    }

    static void Add(List<HttpParameter> ps, string key, string value)
    {
        if (value != null)
        {
            ps.Add(new HttpParameter(key, value));
        }
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseRewardInfo(data));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseRewardInfo(hash));
    }
}
