/*
 * A separate base for Hashtable-based actions that also times each request. Run records the
 * unscaled time and sends the task from ToTask, with the subclass's OnReceive as the callback.
 * CheckState, when called after the reply, turns the stored time into elapsed seconds and logs it.
 * It then stores result and returns true only for state 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using Model;

public abstract class BaseAction1
{
    protected string userId;
    protected ActionResult result;

    /// <summary>
    /// 游戏在线验证用户是否登录失去状态
    /// </summary>
    public Action<string> onNotLogin;

    /// <summary>
    /// 错误
    /// </summary>
    public Action<string, string> onError;

    /// <summary>
    /// 强制更新
    /// </summary>
    public Action<string> onForceUpgrade;

    /// <summary>
    /// Holds the start time after Run and the elapsed seconds after CheckState; for example, Run at
    /// 12.0 and CheckState at 12.35 gives 0.35, logged as 0.35000.
    /// </summary>
    float time;

    protected abstract HttpTask ToTask();

    protected abstract void OnReceive(Hashtable hash);

    #region Run Action

    public virtual void Run()
    {
        time = UnityEngine.Time.unscaledTime;
        NetworkOperate.instance.HttpText(ToTask(), OnReceive);
    }
    #endregion

    #region 基础Headers设置

    protected Dictionary<string, string> GetAuthAccountHeaders()
    {
        var headers = new Dictionary<string, string>();

        if (!string.IsNullOrEmpty(userId))
        {
            headers.Add("Auth_Account", userId);
        }

        headers.Add("Device_ID", UnityEngine.SystemInfo.deviceUniqueIdentifier);

        // Client_Type is IOS on the iPhone player and Android on every other platform; the device
        // name and OS string are sent without Base64 encoding.
        headers.Add("Client_Type", UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? "IOS" : "Android");

        headers.Add("Device_Name", UnityEngine.SystemInfo.deviceName);

        headers.Add("System_Version", UnityEngine.SystemInfo.operatingSystem);

        return headers;
    }
    #endregion

    /// <summary>
    /// 验证结果状态
    /// </summary>
    /// <returns>true：有效|false：无效</returns>
    protected bool CheckState(Hashtable hash)
    {
        time = UnityEngine.Time.unscaledTime - time;
        // ToTask is called again here only to read baseUrl for the log, so a second task object is
        // built.
        UnityEngine.Debug.Log(string.Format("用时：{0} 请求接口：{1}", time.ToString("F5"), ToTask().baseUrl));
        result = JsonUtils.ParseActionResult(hash);
        // Only states 0, 1, 3, 4, 5 and 6 have cases; any other code returns false with no
        // callback.
        switch (result.state)
        {
            case 0: return true;
            case 6: if (onError != null)onError(@"您输入了敏感词汇：", result.message); break;
            case 3: if (onForceUpgrade != null)onForceUpgrade(result.message); break;
            case 5:
            case 4: UnityEngine.Debug.Log("BaseActionCheckState:NotLogin"); if (onNotLogin != null)onNotLogin(result.message); break;
            case 1: if (onError != null)onError("温馨提示", result.message); break;
        }

        return false;
    }
}
