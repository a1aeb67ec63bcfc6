/*
 * Requests a list of news filtered by age and city and returns the NewsInfos entries as a NewsInfo
 * array.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public class ActionNewsList : BaseAction <NewsInfo[]>
{
    int age;
    string city;

    public ActionNewsList() { }

    public void SetParameter(int age, string city)
    {
        // The user id is read when parameters are set, so SetParameter must run before the task is
        // built.
        userId     = GameArchive.GetUserId();
        this.age   = age;
        this.city  = city;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/News/NewsList";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        // The age field is sent under the year key; for example, SetParameter(8, city) sends 8 as
        // year.
        ps.Add(new HttpParameter("year", age));
        ps.Add(new HttpParameter("city", city));

        task.parameters = ps;

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseNewsInfoArray(data["NewsInfos"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Both parsers read the same NewsInfos key.
        OnReceive(JsonUtils.ParseNewsInfoArray((ArrayList)hash["NewsInfos"]));
    }
}
