/*
 * Posts a phone number and the SMS code typed for it to /User/PhoneVerify. SetParameter stores
 * both and takes the user id from GameArchive. ToTask sends them as phoneNumber and captcha. This
 * request has no reply payload of its own.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Checks the SMS code sent to the phone number; state 0 means the number is verified.
/// </summary>
public class ActionPhoneVerify : BaseAction
{
    string phoneNumber;
    string captcha;

    public ActionPhoneVerify() { }

    public void SetParameter(string phoneNumber, string captcha)
    {
        // The user id is read when SetParameter runs, not when the task is built.
        userId = GameArchive.GetUserId();
        this.phoneNumber = phoneNumber;
        this.captcha = captcha;
    }

    protected override HttpTask ToTask()
    {
        HttpTask task    = new HttpTask();
        task.commandType = "/User/PhoneVerify";
        task.baseUrl     = UrlManager.GetUrl(task.commandType);
        task.httpMethod  = HttpMethod.Post;
        task.headers     = GetAuthAccountHeaders();

        List<HttpParameter>  ps = new List<HttpParameter>();
        ps.Add(new HttpParameter("phoneNumber", phoneNumber));
        ps.Add(new HttpParameter("captcha", captcha));

        task.parameters = ps;

        return task;
    }
}
