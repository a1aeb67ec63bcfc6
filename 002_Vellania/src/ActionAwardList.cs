/*
 * Builds a GET request for /Animal/AwardList with an empty parameter list. Either of two parsers,
 * one per reply form, turns the reply's AwardList array into a string array for listeners.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Fetches the lines of the rescue rewards list (key AwardList, an array of strings); no parameters
/// are sent.
/// </summary>
public class ActionAwardList : BaseAction<string[]>
{
    public ActionAwardList() { }

    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();

        HttpTask task    = new HttpTask();
        task.commandType = "/Animal/AwardList";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Get;
        task.headers     = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();

        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        // The indexer throws if the key is missing. An empty array gives an empty result.
        JsonData array = data["AwardList"];
        string[] awards = new string[array.Count];
        for (int i = 0; i < awards.Length; i++)
        {
            // The explicit string cast throws if an element is not a JSON string.
            awards[i] = (string)array[i];
        }
        OnReceive(awards);
    }

    protected override void ParseReceive(Hashtable hash)
    {
        ArrayList array = (ArrayList)hash["AwardList"];
        // ToArray(typeof(string)) throws InvalidCastException if any element is not a string.
        OnReceive((string[])array.ToArray(typeof(string)));
    }
}
