/*
 * Posts the raw image bytes given to SetParameter as one Base64 field, and hands the reply's
 * escaped photo address and reward to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Uploads the user's photo (sent as Base64 text); the reply gives the photo's address and the
/// crystals earned for a first avatar.
/// </summary>
public class ActionUploadAvatar : BaseAction<string, int>
{
    byte[] data;

    public ActionUploadAvatar() { }

    public void SetParameter(byte[] data)
    {
        userId = GameArchive.GetUserId();
        this.data = data;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/UploadAvatar";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // Here data is the byte field; Base64 makes it about a third longer, 30,000 bytes becoming
        // 40,000 characters.
        ps.Add(new HttpParameter("avatar", Convert.ToBase64String(data)));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // EscapeUriString percent-encodes characters such as spaces, so "a b.png" comes back as
        // "a%20b.png".
        OnReceive(Uri.EscapeUriString(data.OptString("avatarUrl")), data.OptInt32("AvatarReward"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // A missing avatarUrl becomes an empty string before escaping, and a missing reward
        // becomes 0.
        OnReceive(Uri.EscapeUriString(Convert.ToString(hash["avatarUrl"])), Convert.ToInt32(hash["AvatarReward"]));
    }
}
