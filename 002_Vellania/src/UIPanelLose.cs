/*
 * Reports a wrong answer and hands the server's reply to the owner of the panel. SubmitResult
 * shows the level, stores the card, time, PK and homework parameters in the action and runs it. A
 * reply goes out through onLoseResult together with the action's own isPK flag. On an error, the
 * alert's confirm button retries the same request with the stored parameters.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Model;
using System;

/// <summary>
/// 答错界面
/// </summary>
public class UIPanelLose : UIPanel
{
    /// <summary>
    /// 关卡
    /// </summary>
    public Text txt_level;

    /// <summary>
    /// 退回AI闯关的panel
    /// </summary>
    public GameObject panel_backTitle;
    /// <summary>
    /// 继续答题
    /// </summary>
    public Button btn_backAiShangXue;
    /// <summary>
    /// 退出
    /// </summary>
    public Button btn_close;

    /// <summary>
    /// 查看错误
    /// </summary>
    public Button btn_showError;


    /// <summary>
    /// 输了之后的信息返回
    /// </summary>
    public Action<bool, PKInfo, PKPrizeItem[]> onLoseResult;

    /// <summary>
    /// Created on the first submission and reused; each SetParameter replaces the parameters of the
    /// last one.
    /// </summary>
    private ActionAnswerFalse action_answerFalse;
   
    public void SubmitResult(int cardNumber,int cardId,float useTime,int pkId,string homeworkId)
    {
        // A cardNumber of 7 shows "Level 7".
        txt_level.text = string.Format("Level {0}", cardNumber);

        RequestAnswerFalse(cardId, useTime, pkId, homeworkId);
    }

    /// <summary>
    /// 请求上传
    /// </summary>
    private void RequestAnswerFalse(int cardId,float useTime,int pkId,string homeworkId)
    {
        if (action_answerFalse == null)
        {
            action_answerFalse = new ActionAnswerFalse();
            action_answerFalse.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_answerFalse.onForceUpgrade= PublicUIManager.instance.OnForceUpgrade;
            action_answerFalse.onError = OnAcionError;
            action_answerFalse.onReceive = OnReceiveAnswerFalse;
        }

        // Parameters are set before ReSubmit because every retry reruns the action with whatever
        // was stored last.
        action_answerFalse.SetParameter(cardId, useTime,pkId, homeworkId);
        ReSubmit();
    }

    /// <summary>
    /// 获取游戏结果信息
    /// </summary>
    /// <param name="pkInfo"></param>
    /// <param name="pkWinerPrizeList"></param>
    private void OnReceiveAnswerFalse(PKInfo pkInfo, PKPrizeItem[] pkWinerPrizeList)
    {
        PublicUIManager.instance.CloseLoading();

        if(onLoseResult!=null)
        {
            // The PK flag is read from the action, not passed in by SubmitResult.
            onLoseResult(action_answerFalse.isPK, pkInfo,pkWinerPrizeList);
        }
    }

    private void OnAcionError(string title,string msg)
    {
        PublicUIManager.instance.CloseLoading();
        // Confirm calls ReSubmit to retry the request, and cancel has no callback.
        PublicUIManager.instance.ShowAlert(title,msg,true,false ,ReSubmit,null ,"确定","取消");
    }

    private void ReSubmit()
    {
        if(action_answerFalse!=null)
        {
            // The loading indicator is shown only for PK submissions, yet the reply and error
            // handlers both call CloseLoading in every case.
            if(action_answerFalse.isPK)
            {
                PublicUIManager.instance.ShowLoading();
            }
            action_answerFalse.Run();
        }
    }

    /// <summary>
    /// 是否显示AI闯关界面的信息
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowBackAiShangXue(bool isShow)
    {
        panel_backTitle.SetActive(isShow);
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The action exists only if SubmitResult was ever called, so the null check skips panels
        // that never submitted.
        if (action_answerFalse != null)
        {
            action_answerFalse.RemoveAllAction();
        }
    }
}
