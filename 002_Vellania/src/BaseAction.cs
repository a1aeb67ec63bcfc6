/*
 * The shared request lifecycle for the action classes. Run builds an HttpTask through the
 * subclass's ToTask and hands it to NetworkOperate with OnReceive as the text callback. OnReceive
 * parses the text with LitJson, and CheckState stores the state code in result. Only state 0
 * reaches the subclass ParseReceive; other codes fire the matching callback or, for state 7, a
 * retry alert. The BaseAction variants add a typed onReceive for zero to four values, and
 * RemoveAllAction clears every callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

public abstract class BaseActionNoReceive
{
    /// <summary>
    /// Subclasses fill this before ToTask builds headers; a null or empty value drops the
    /// Auth_Account header.
    /// </summary>
    protected string userId;
    /// <summary>
    /// Set by CheckState before ParseReceive runs, so subclasses can read result.message while
    /// parsing.
    /// </summary>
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

    public Action<string, string> onLackCrystal;

    public Action<string, string> onLackHelath;

    public Action onNotCheckCard;

    /// <summary>
    /// Kept from the last Run, so the failure path in OnReceive can name its commandType and log
    /// its baseUrl.
    /// </summary>
    HttpTask _task;

    protected abstract HttpTask ToTask();

    protected abstract void ParseReceive(JsonData data);

    protected abstract void ParseReceive(Hashtable hash);

    #region Run Action
    public virtual void Run()
    {
        // Each Run, including a retry from the state 7 alert, rebuilds the task from the current
        // field values.
        _task = ToTask();
        NetworkOperate.instance.HttpText(_task, OnReceive);
    }
    #endregion

    #region 基础Headers设置
    /// <summary>
    /// Client_Type is this constant, so every device reports Android through this class.
    /// </summary>
    const string platform = "Android";
    protected virtual Dictionary<string, string> GetAuthAccountHeaders()
    {
        var headers = new Dictionary<string, string>();

        if (!string.IsNullOrEmpty(userId))
        {
            headers.Add("Auth_Account", userId);
        }

        headers.Add("Device_ID", SystemInfo.deviceUniqueIdentifier);

        headers.Add("Client_Type", platform);

        // The device name and the OS string pass through Encryption.EncodeBase64 with utf-8 before
        // they are sent.
        headers.Add("Device_Name", Encryption.EncodeBase64(SystemInfo.deviceName, "utf-8"));

        headers.Add("System_Version", Encryption.EncodeBase64(SystemInfo.operatingSystem, "utf-8"));

        return headers;
    }
    #endregion

    protected virtual void OnReceive(string text)
    {
        // The try also wraps OnReceiveJsonData, so an exception thrown in CheckState or in a
        // subclass ParseReceive, such as a missing key, lands in the catch as well as invalid JSON
        // does.
        try
        {
            OnReceiveJsonData(JsonMapper.ToObject(text));
        }
        catch (Exception e)
        {
            ActionResult re = new ActionResult();
            re.state = 7;
            re.message = string.Format("访问: {0} 异常。\nMessage：{1}", _task.commandType, e.ToString());
            Debug.Log(_task.baseUrl);
            Debug.Log(text);
            Debug.Log(e.Message);
            Debug.Log(re.ToString());

            // The synthetic state 7 result is parsed back into JsonData and sent through the
            // normal path, so CheckState shows the retry alert.
            OnReceiveJsonData(JsonMapper.ToObject(re.ToString()));
        }
    }

    /// <summary>
    /// 验证结果状态
    /// </summary>
    /// <returns>true：有效|false：无效</returns>
    protected virtual bool CheckState(ActionResult r)
    {
        result = r;
        switch (result.state)
        {
            // Only state 0 returns true. Every other code fires its handler, skipped silently when
            // that handler is null, and returns false, so ParseReceive is not called.
            case 0: return true;
            case 6: if (onError != null) onError(@"您输入了敏感词汇：", result.message); break;
            case 3: if (onForceUpgrade != null)onForceUpgrade(result.message); break;
            case 5:
            case 4: Debug.Log("BaseActionCheckState:NotLogin"); if (onNotLogin != null)onNotLogin(result.message); break;
            case 1: if (onError != null)onError("温馨提示", result.message); break;
            case 8: if (onLackCrystal != null)onLackCrystal("温馨提示", result.message); break;
            case 9: if (onLackHelath != null)onLackHelath("温馨提示", result.message); break;
            case 10:if(onNotCheckCard != null) onNotCheckCard(); break;
            // Cancel closes the loading UI, and the retry button calls Run again, which resends
            // the request with the same callbacks.
            case 7:
                PublicUIManager.instance.ShowAlert(string.Empty, 
                    "网络可能不稳定，请重试。", true, true, 
                    PublicUIManager.instance.CloseLoading, Run, "取消", "重新加载"); 
                break;
            // Codes with no case of their own go to onError with the code in the title; for
            // example, state 2 gives the title 错误码:2.
            default:if (onError != null)onError(string.Format("错误码:{0}", result.state), result.message); break;
        }

        return false;
    }
    protected virtual bool CheckState(Hashtable hash)
    {
        return CheckState(JsonUtils.ParseActionResult(hash));
    }

    protected virtual bool CheckState(JsonData data)
    {
        return CheckState(LitJsonUtils.ParseActionResult(data));
    }

    protected void OnReceiveJsonData(JsonData data)
    {
        if (CheckState(data))
        {
            ParseReceive(data);
        }
    }

    /// <summary>
    /// Same gate as OnReceiveJsonData for Hashtable replies; it also logs result.state afterwards,
    /// whether or not the check passed.
    /// </summary>
    protected void OnReceiveHashtable(Hashtable hash)
    {
        if (CheckState(hash))
        {
            ParseReceive(hash);
        }
        Debug.Log(result.state);
    }

    /// <summary>
    /// 清空所有Action
    /// </summary>
    public virtual void RemoveAllAction()
    {
        onError = null;
        onNotLogin = null;
        onLackHelath = null;
        onLackCrystal = null;
        onForceUpgrade = null;
        onNotCheckCard = null;
    }
}

/// <summary>
/// For requests whose success carries no payload: both parse paths fire the parameterless
/// onReceive.
/// </summary>
public abstract class BaseAction : BaseActionNoReceive
{
    public Action onReceive;

    protected void OnReceive()
    {
        if (onReceive != null)
        {
            onReceive();
        }
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive();
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive();
    }

    public override void RemoveAllAction()
    {
        base.RemoveAllAction();
        onReceive = null;
    }
}

/// <summary>
/// Subclass ParseReceive methods call OnReceive with the parsed values, which forwards them to
/// onReceive only if one is set.
/// </summary>
public abstract class BaseAction<T> : BaseActionNoReceive
{
    public Action<T> onReceive;

    protected void OnReceive(T t)
    {
        if (onReceive != null)
        {
            onReceive(t);
        }
    }

    /// <summary>
    /// Clears onReceive together with the error callbacks from the base class; the variants below
    /// follow the same pattern.
    /// </summary>
    public override void RemoveAllAction()
    {
        base.RemoveAllAction();
        onReceive = null;
    }
}

public abstract class BaseAction<T1,T2> : BaseActionNoReceive
{
    public Action<T1,T2> onReceive;

    protected void OnReceive(T1 t1, T2 t2)
    {
        if (onReceive != null)
        {
            onReceive(t1, t2);
        }
    }

    public override void RemoveAllAction()
    {
        base.RemoveAllAction();
        onReceive = null;
    }
}

public abstract class BaseAction<T1, T2, T3> : BaseActionNoReceive
{
    public Action<T1, T2, T3> onReceive;

    protected void OnReceive(T1 t1, T2 t2, T3 t3)
    {
        if (onReceive != null)
        {
            onReceive(t1, t2, t3);
        }
    }

    public override void RemoveAllAction()
    {
        base.RemoveAllAction();
        onReceive = null;
    }
}

public abstract class BaseAction<T1, T2, T3, T4> : BaseActionNoReceive
{
    public Action<T1, T2, T3, T4> onReceive;

    protected void OnReceive(T1 t1, T2 t2, T3 t3, T4 t4)
    {
        if (onReceive != null)
        {
            onReceive(t1, t2, t3, t4);
        }
    }

    public override void RemoveAllAction()
    {
        base.RemoveAllAction();
        onReceive = null;
    }
}
