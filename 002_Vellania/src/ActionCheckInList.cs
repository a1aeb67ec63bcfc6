using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Fetches this month's check-in rewards (key DailyRewards), how many days are already checked in
/// (CheckInDays) and whether today is one of them (IsCheckIn); no parameters are sent.
/// </summary>
public class ActionCheckInList : BaseAction<DailyReward[], int, bool>
{
    public ActionCheckInList() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/User/CheckInList";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseDailyRewardArray(data["DailyRewards"]), data.OptInt32("CheckInDays"), data.OptBoolean("IsCheckIn"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseDailyRewardArray((ArrayList)hash["DailyRewards"]), System.Convert.ToInt32(hash["CheckInDays"]), System.Convert.ToBoolean(hash["IsCheckIn"]));
    }
}
