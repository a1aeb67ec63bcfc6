/*
 * Fetches one page of waiting PKs for a target user and reports the page number, the parsed PK
 * records and two unread counts, one for the invitee side and one for the sponsor side.
 * SetParameter must be called before ToTask so that the query carries the target id, page and page
 * size.
 */
using LitJson;
using Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

//获取等待中的PK列表信息的Action
public class ActionWaitingPKList : BaseAction<int, PKInfo[], int, int>
{
    //请求的用户ID
    private string targetId;

    //请求的PK页码
    public int pageIndex { get; private set; }

    //每页请求的PK记录数
    private int pageSize;

    public ActionWaitingPKList() : base()
    {
    }

    public void SetParameter(string targetId, int page, int size)
    {
        this.targetId = targetId;
        // Pages start at 1, so 0 or a negative page is sent as 1; for example, SetParameter(id, 0,
        // 20) requests page 1. Size is passed unchecked.
        this.pageIndex = (page < 1) ? 1 : page;
        this.pageSize = size;
    }

    //封装客户端向服务器端请求的对象,列表异步请求
    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task = new HttpTask();
        task.commandType = "/PK/WaitingPKList";
        task.baseUrl = UrlManager.GetUrl(task.commandType);
        task.httpMethod = HttpMethod.Get;
        //添加权限信息到HTTP请求的Header
        task.headers = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();
        task.parameters.Add(new HttpParameter("targetId", targetId));
        task.parameters.Add(new HttpParameter("pageIndex", pageIndex));
        task.parameters.Add(new HttpParameter("pageSize", pageSize));
        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        int inviteeUnread = data.OptInt32("inviteeUnread");
        int sponsorUnread = data.OptInt32("sponsorUnread");
        PKInfo[] pkArray = LitJsonUtils.ParsePKInfoArray(data["recordList"]);
        // The clamped page index is echoed back so the listener can tell which page these records
        // belong to.
        OnReceive(pageIndex, pkArray, inviteeUnread, sponsorUnread);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        int inviteeUnread = Convert.ToInt32(hash["inviteeUnread"]);
        int sponsorUnread = Convert.ToInt32(hash["sponsorUnread"]);
        PKInfo[] pkArray = JsonUtils.ParsePKInfoArray((ArrayList)hash["recordList"]);
        OnReceive(pageIndex, pkArray, inviteeUnread, sponsorUnread);
    }
}
