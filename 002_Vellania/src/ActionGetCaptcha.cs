/*
 * SetParameter must run before ToTask, because it stores the phone number that ToTask sends as the
 * only parameter of an authenticated POST.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Asks the server to send a verification code by SMS to the phone number.
/// </summary>
public class ActionGetCaptcha : BaseAction
{
    string phoneNumber;

    public ActionGetCaptcha() { }

    public void SetParameter(string phoneNumber)
    {
        // Unlike the parameterless actions, this one takes the user id when SetParameter is
        // called, not in ToTask.
        userId = GameArchive.GetUserId();
        this.phoneNumber = phoneNumber;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/GetCaptcha";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("phoneNumber", phoneNumber));

        task.parameters = ps;

        return task;
    }
}
