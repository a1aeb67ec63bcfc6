/*
 * Requests the current user's answer-tip count with an authenticated GET that carries no
 * parameters, and hands on the integer read from the crystalNum field. Both ParseReceive
 * overloads, one for LitJson data and one for a Hashtable, read that same field and pass it to
 * OnReceive.
 */
using LitJson;
using Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

//用户游戏帮助提示的Action,请求问题回答的提示数
public class ActionAnswerTip : BaseAction<int>
{
    public ActionAnswerTip() : base()
    {
    }

    //封装客户端向服务器端请求的对象,查询异步请求
    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        HttpTask task = new HttpTask();
        task.commandType = "/Rule/GetAnswerTipNum";
        task.baseUrl = UrlManager.GetUrl(task.commandType);
        task.httpMethod = HttpMethod.Get;
        //添加权限信息到HTTP请求的Header
        task.headers = GetAuthAccountHeaders();
        task.parameters = new List<HttpParameter>();
        return task;
    }

    protected override void ParseReceive(JsonData data)
    {
        OnReceive(data.OptInt32("crystalNum"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Convert.ToInt32 turns the boxed Hashtable value into an int.
        OnReceive(Convert.ToInt32(hash["crystalNum"]));
    }
}
