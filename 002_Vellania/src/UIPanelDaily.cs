/*
 * Shows a row of daily check-in cells and sends the check-in request to the server. SetDailyAwards
 * has to run first: it gives each cell its reward and style, and sets checkDays to the day after
 * the number of days already signed. OnActionCheckIn later uses checkDays to pick the cell it
 * marks as signed. Every cell's button leads through RequestCheckIn to a single ActionCheckIn,
 * which is created on first use and then reused. A failed request opens an alert that has
 * RequestCheckIn as its callback, and a successful one passes the cell's reward to onCheckedPrize.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Model;

/// <summary>
/// 每日签到界面
/// </summary>
public class UIPanelDaily : UIPanel
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button btn_close;
    /// <summary>
    /// 已经签到样式
    /// </summary>
    public DailyTheme theme_signed;
    /// <summary>
    /// 今天样式
    /// </summary>
    public DailyTheme theme_current;
    /// <summary>
    /// 正常样式
    /// </summary>
    public DailyTheme theme_normal;
    /// <summary>
    /// 动物精灵
    /// </summary>
    public Sprite spr_animal;
    /// <summary>
    /// 水晶精灵
    /// </summary>
    public Sprite spr_lottery;
    /// <summary>
    /// 提示文本
    /// </summary>
    public Text txt_message;
    /// <summary>
    /// 签到列表
    /// </summary>
    public UIDaily[] items;
    /// <summary>
    /// 签到委托
    /// </summary>
    public Action<PropItem> onCheckedPrize;

    /// <summary>
    /// 本月第几天签到
    /// </summary>
    int checkDays;

    /// <summary>
    /// 签到动作
    /// </summary>
    ActionCheckIn acton_checkIn;


    protected override void Start()
    {
        base.Start();
        btn_close.onClick.AddListener(Close);

        // Every cell gets the same handler, so it does not matter which button is pressed. The
        // server decides the result, and the cell that gets updated is always the one at
        // checkDays.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].btn_checkIn.onClick.AddListener(OnClickDailyCheckIn);
        }
    }

    /// <summary>
    /// 发起服务器签到请求
    /// </summary>
    private void RequestCheckIn()
    {
        // Clears the previous reward message before each new request, including one started from
        // the error alert.
        txt_message.text = string.Empty;

        // The action is built and its callbacks wired only once. Later clicks and error-alert
        // callbacks reuse it and just call Run again.
        if (acton_checkIn == null)
        {
            acton_checkIn = new ActionCheckIn();
            acton_checkIn.onError = OnActionErrorCheckIn;
            acton_checkIn.onNotLogin = PublicUIManager.instance.OnNotLogin;
            acton_checkIn.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            acton_checkIn.onReceive = OnActionCheckIn;
        }

        acton_checkIn.Run();
    }

    /// <summary>
    /// 签到动作的响应方法
    /// </summary>
    private void OnActionCheckIn()
    {
        // checkDays is one-based, so a day of 3 passed to SetDailyAwards gives checkDays 4 and
        // updates items[3]. SetDailyAwards must have run before a reply arrives, because checkDays
        // starts at 0.
        UIDaily daily = items[checkDays - 1];
        SetCheckInState(daily);

        // A crystal prize reads as lottery chances and any other prop reads as animal-rescue
        // chances, followed by the amount in red rich text.
        txt_message.text = string.Format("{0} <color=red>+{1}</color>", daily.item.item == Prop.Crystal ? "抽奖机会" : "解救动物机会", daily.item.num);

        //领取签到道具的回掉方法
        if (onCheckedPrize != null)
        {
            onCheckedPrize.Invoke(daily.item);
        }
    }

    /// <summary>
    /// 签到动作的错误响应方法
    /// </summary>
    private void OnActionErrorCheckIn(string title, string msg)
    {
        //显示提示框
        PublicUIManager.instance.ShowAlert(title, msg, true, true, RequestCheckIn);
    }

    /// <summary>
    /// 签到按钮点击的回掉方法
    /// </summary>
    private void OnClickDailyCheckIn()
    {
        RequestCheckIn();
    }

    /// <summary>
    /// 设置签到列表奖励
    /// </summary>
    /// <param name="rewards">奖品列表</param>
    /// <param name="day">签到天数</param>
    public void SetDailyAwards(DailyReward[] rewards, int day)
    {
        // day is the number of days already signed, and checkDays is today's one-based position.
        // For example, day 2 gives checkDays 3.
        checkDays = day + 1;

        int index = 0;

        // Each cell takes the reward at its own index, so rewards needs at least as many entries
        // as items.
        for (int i = 0; i < items.Length; i++)
        {
            index = i + 1;

            //设置签到列表
            items[i].SetItem(rewards[i].prop, index, day, rewards[i].prop.item == Prop.Crystal ? spr_lottery : spr_animal);

            //设置签到列表的样式
            if (checkDays > index)
            {
                // With checkDays 3, the cells at positions 1 and 2 come before today and are shown
                // as signed.
                SetCheckInState(items[i]);
            }
            else if (checkDays == index)
            {
                // Today's cell, position 3 in that example, gets the current-day theme and state.
                SetCurrentState(items[i]);
            }
            else
            {
                // Cells after today keep the normal theme.
                SetNormalState(items[i]);
            }
        }
    }

    /// <summary>
    /// 设置签到列表已经签到样式
    /// </summary>
    /// <param name="item">签到列表单元</param>
    private void SetCheckInState(UIDaily item)
    {
        item.SetTheme(theme_signed);
        item.SetSignState();
    }
    /// <summary>
    /// 设置签到列表今天样式
    /// </summary>
    /// <param name="item">签到列表单元</param>
    private void SetCurrentState(UIDaily item)
    {
        item.SetTheme(theme_current);
        item.SetCurrentState();
    }
    /// <summary>
    /// 设置签到列表正常样式
    /// </summary>
    /// <param name="item">签到列表单元</param>
    private void SetNormalState(UIDaily item)
    {
        item.SetTheme(theme_normal);
        item.SetNormalState();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The action exists only if a check-in was ever requested, since it is created on first
        // use.
        if (acton_checkIn != null)
        {
            acton_checkIn.RemoveAllAction();
        }
    }

}
