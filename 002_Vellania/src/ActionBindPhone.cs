using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Binds a verified phone number to the local user (its id, or the platform open ids of a sign-in
/// that has no account yet); the reply lists the accounts of that phone, as a login does, and the
/// crystals earned for the phone.
/// </summary>
public class ActionBindPhone : BaseAction<User[], GameUser[], int>
{
    User user;
    string phoneNumber;
    string captcha;

    public ActionBindPhone() { }

    public void SetParameter(string phoneNumber, string captcha)
    {
        user = GameArchive.GetUser();
        userId = user.id;
        this.phoneNumber = phoneNumber;
        this.captcha = captcha;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/BindPhone";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("phoneNumber", phoneNumber));
        ps.Add(new HttpParameter("captcha", captcha));
        ps.Add(new HttpParameter("id", user.id));
        ps.Add(new HttpParameter("openVELLANIA", user.openVELLANIA));
        ps.Add(new HttpParameter("openQQ", user.openQQ));
        ps.Add(new HttpParameter("openWeChat", user.openWeChat));
        ps.Add(new HttpParameter("nickName", user.nickname));
        ps.Add(new HttpParameter("vellaniaNickname", user.vellaniaNickname));
        ps.Add(new HttpParameter("qqNickname", user.qqNickname));
        ps.Add(new HttpParameter("wechatNickname", user.wechatNickname));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        User[]     users    = LitJsonUtils.ParseUserArray(data["UserMsg"]);
        GameUser[] gameUser = LitJsonUtils.ParseGameUserArray(data["UserMsg"]);

        OnReceive(users, gameUser, data.OptInt32("PhoneReward"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        User[]     users    = JsonUtils.ParseUserArray((ArrayList)hash["UserMsg"]);
        GameUser[] gameUser = JsonUtils.ParseGameUserArray((ArrayList)hash["UserMsg"]);

        OnReceive(users, gameUser, System.Convert.ToInt32(hash["PhoneReward"]));
    }
}
