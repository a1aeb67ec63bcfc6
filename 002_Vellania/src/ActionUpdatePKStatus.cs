/*
 * Posts either a PK status change or a result-read flag to the server, then applies the same
 * change to the local PKInfo and passes it on. One SetParameter overload must run before the
 * request is built, because it sets type, which drives both the request parameters and how the
 * reply is applied.
 */
using Model;
using System.Collections.Generic;
using UnityEngine.Networking;

//更新PK状态的Action,客户端Action封装
public class ActionUpdatePKStatus : BaseAction<PKInfo>
{
    //当前请求的协议参数类型,PK状态/阅读结果
    private int type;

    public ActionUpdatePKStatus() : base()
    {
    }

    //PK的信息
    public PKInfo pkInfo { get; private set; }

    //变更的PK状态
    public PKStatus status { get; private set; }

    //设置变更PK状态的参数
    public void SetParameter(PKInfo pkInfo, PKStatus status)
    {
        this.type = 0;

        this.pkInfo = pkInfo;
        this.status = status;
    }

    //设置阅读PK结果的参数
    public void SetParameter(PKInfo pkInfo)
    {
        this.type = 1;

        this.pkInfo = pkInfo;
    }

    //封装客户端向服务器端请求的对象,状态异步请求
    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task = new HttpTask();
        task.commandType = "/PK/UpdatePKStatus";
        task.baseUrl = UrlManager.GetUrl(task.commandType);
        task.httpMethod = HttpMethod.Post;
        //添加权限信息到HTTP请求的Header
        task.headers = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();
        task.parameters.Add(new HttpParameter("pkId", pkInfo.id));
        task.parameters.Add(new HttpParameter("type", type));
        // Status is only sent for type 0; for a result read, any earlier status value is left
        // unsent.
        if (type == 0)
        {
            task.parameters.Add(new HttpParameter("status", (int)status));
        }
        return task;
    }

    protected override void ParseReceive(LitJson.JsonData data)
    {
        // The reply body is not read; pkInfo is modified in place and the same object is handed to
        // OnReceive.
        if (type == 0)
        {
            pkInfo.status = status;
        }
        else
        {
            pkInfo.isResultRead = true;
        }
        OnReceive(pkInfo);
    }

    protected override void ParseReceive(System.Collections.Hashtable hash)
    {
        if (type == 0)
        {
            pkInfo.status = status;
        }
        else
        {
            pkInfo.isResultRead = true;
        }
        OnReceive(pkInfo);
    }
}
