/*
 * Four request actions for the animal endpoints, all built on the BaseAction classes. A caller
 * sets any parameters, and Run sends the HttpTask that ToTask builds. A successful reply then
 * reaches a ParseReceive overload, which turns it into values for the onReceive callback. Two
 * actions read animal lists from the AnimalMsgs array, one reads rescued and not-rescued counts,
 * and one posts a rescue and reports the server's message.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using Model;

/// <summary>
/// 获取动物列表
/// </summary>
public class ActionAnimalList : BaseAction<AnimalInfo[]>
{
    protected override HttpTask ToTask()
    {
        // userId is refreshed here, so the Auth_Account header from GetAuthAccountHeaders carries
        // the current user and no SetParameter call is needed before Run.
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Animal/GetAllAnimal",
            baseUrl = UrlManager.GetUrl("/Animal/GetAllAnimal"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders()
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseAnimalInfoArray(data["AnimalMsgs"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseAnimalInfoArray((ArrayList)hash["AnimalMsgs"]));
    }
}

/// <summary>
/// 获取解救数和未解救数
/// </summary>
public class ActionAnimalNum : BaseAction<int, int>
{
    string content;

    /// <summary>
    /// content is stored as given and sent under the content query key when ToTask runs.
    /// </summary>
    public void SetParameter(string content)
    {
        userId = GameArchive.GetUserId();
        this.content = content;
    }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Animal/GetAnimalNum",
            baseUrl = UrlManager.GetUrl("/Animal/GetAnimalNum"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("content", content)
            }
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonExtension.OptInt32(data, "RescuedNum"), LitJsonExtension.OptInt32(data, "NotRescuedNum"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Convert.ToInt32 turns a missing key (null) into 0, so on this path an absent count reads
        // as zero.
        OnReceive(System.Convert.ToInt32(hash["RescuedNum"]), System.Convert.ToInt32(hash["NotRescuedNum"]));
    }
}

/// <summary>
/// 解救动物
/// </summary>
public class ActionSaveAnimal : BaseAction<string>
{
    int id;
    string content;

    /// <summary>
    /// Only this method sets userId for this action, so it must run before Run; otherwise
    /// Auth_Account is left out of the headers.
    /// </summary>
    public void SetParameter(int id, string content)
    {
        userId = GameArchive.GetUserId();
        this.id = id;
        this.content = content;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Animal/RescuedAnimal",
            baseUrl = UrlManager.GetUrl("/Animal/RescuedAnimal"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("id", id),
                new HttpParameter("content", content)
            }
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        // The reply body is not read. result was filled by CheckState just before ParseReceive, so
        // its message is the server's text. This call binds to the callback-firing OnReceive(T) of
        // BaseAction<string>, not to the raw-text handler, because C# prefers the more derived
        // declaration.
        OnReceive(result.message);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(result.message);
    }
}

/// <summary>
/// 获取已经解救的动物列表
/// </summary>
public class ActionSavedAnimalList : BaseAction<AnimalInfo[]>
{
    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        // The parameter list is empty; the only data that identifies the user is the Auth_Account
        // header built from userId above.
        return new HttpTask()
        {
            commandType = "/Animal/GetRescuedAnimal",
            baseUrl = UrlManager.GetUrl("/Animal/GetRescuedAnimal"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                
            }
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(LitJsonUtils.ParseAnimalInfoArray(data["AnimalMsgs"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseAnimalInfoArray((ArrayList)hash["AnimalMsgs"]));
    }
}
