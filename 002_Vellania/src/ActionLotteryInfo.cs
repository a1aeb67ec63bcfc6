using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Fetches the player's lottery chances and prices (havelotteryNum, crystalNumOne, crystalNumTwo,
/// maxNum, doneNum) and the wheel's prizes (key LotteryList); no parameters are sent.
/// </summary>
public class ActionLotteryInfo : BaseAction<LotteryInfo, LotteryItem[]>
{
    public ActionLotteryInfo() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Lottery/LotteryInfo";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseLotteryInfo(data), LitJsonUtils.ParseLotteryItemArray(data["LotteryList"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseLotteryInfo(hash), JsonUtils.ParseLotteryItemArray((ArrayList)hash["LotteryList"]));
    }
}
