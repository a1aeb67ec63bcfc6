using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Uploads a shared image (sent as Base64 text) for a target (a chapter, ...) of the given type
/// (8: invite friends, 10: growth diary; 0: chapter report); the reply gives the report id that
/// UrlManager.GetShareImageUrl turns into the shared page.
/// </summary>
public class ActionUploadImage : BaseAction<int>
{
    byte[] image;
    int targetId;
    int type;

    public void SetParameter(byte[] image, int targetId, int type)
    {
        userId = GameArchive.GetUserId();
        this.image = image;
        this.targetId = targetId;
        this.type = type;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/Share/UploadImage";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("image", Convert.ToBase64String(image)));
        ps.Add(new HttpParameter("targetId", targetId));
        ps.Add(new HttpParameter("type", type));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(data.OptInt32("reportId"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(Convert.ToInt32(hash["reportId"]));
    }
}
