using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// Spins the wheel on the server: the reply is the prize won (powerNum, conditiontype) and the
/// day's counts (maxNum, doneNum). A crystal shortage comes back through onLackCrystal.
/// </summary>
public class ActionLotteryResult : BaseAction<LotteryResult>
{
    public ActionLotteryResult() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Lottery/LotteryResult";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseLotteryResult(data));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseLotteryResult(hash));
    }
}
