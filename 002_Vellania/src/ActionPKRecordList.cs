/*
 * Fetches one page of PK records of a given type along with two unread counters. It stores the
 * records in GameDB and reports the page, the records and the counters to the caller. The page
 * number is kept in a public property, so the receiver can tell which page a reply belongs to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionPKRecordList : BaseAction <int, PKInfo[], int, int>
{
    /// <summary>
    /// Only SetParameter writes this property, and after that call it is never below 1.
    /// </summary>
    public int pageIndex { get; private set; }

    PKType type;
    int pageSize;

    public ActionPKRecordList() { }

    public void SetParameter(PKType type, int page, int size)
    {
        this.type  = type;
        // Pages start at 1. A page of 0 or -2 becomes 1, while 3 stays 3.
        pageIndex  = page < 1 ? 1 : page;
        pageSize   = size;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/PK/PKRecordList";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("type", (int)type));
        ps.Add(new HttpParameter("pageIndex", pageIndex));
        ps.Add(new HttpParameter("pageSize", pageSize));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The inviteeUnread and historyUnread counters are read through OptInt32 rather than by
        // indexing.
        int    newPKCount = data.OptInt32("inviteeUnread");
        int    newRecordCount = data.OptInt32("historyUnread");
        PKInfo[] recordList = LitJsonUtils.ParsePKInfoArray(data["recordList"]);
        GameDB.UpdatePKInfoArray(recordList);


        // The arguments follow the generic order: page, records, then the two counters.
        OnReceive(pageIndex, recordList, newPKCount, newRecordCount);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Convert.ToInt32 turns a missing key, which reads as null, into 0, so absent counters
        // count as zero on this path.
        int newPKCount     = Convert.ToInt32(hash["inviteeUnread"]);
        int newRecordCount = Convert.ToInt32(hash["historyUnread"]);
        PKInfo[] recordList = JsonUtils.ParsePKInfoArray((ArrayList)hash["recordList"]);
        GameDB.UpdatePKInfoArray(recordList);

        OnReceive(pageIndex, recordList, newPKCount, newRecordCount);
    }
}
