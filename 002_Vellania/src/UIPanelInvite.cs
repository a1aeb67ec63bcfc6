/*
 * Invite panel that sends an invite, built from the text in txt_share, to WeChat or QQ, and then
 * asks the server for the invite reward. Each button is shown only when ssdk reports that
 * platform's client as valid. InviteResultHandler treats a success, or a cancel from any platform
 * but Vellania, as a completed invite. OnActionInvitation applies the returned HP and crystal
 * totals. When the current vellaniaAction is FindFriend, it also records chapter 6 of the event
 * before confirming.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using cn.sharesdk.unity3d;

public class UIPanelInvite : UIPanel
{

    public Button btn_weixin;
    public Button btn_qq;
    public Text txt_version;
    public Text txt_share;
    public RawImage rawImg_share;
    private ShareMessage message;

    protected override void Start()
    {
        base.Start();
        ShareSDKManager.instance.SetActive(true);

        btn_weixin.gameObject.SetActive(ShareSDKManager.ssdk.IsClientValid(PlatformType.WeChat));
        btn_qq.gameObject.SetActive(ShareSDKManager.ssdk.IsClientValid(PlatformType.QQZone));

        btn_qq.onClick.AddListener(Invite_QQ);
        btn_weixin.onClick.AddListener(Invite_WeChat);

        txt_version.text = string.Format("(  版本：{0}  )", Application.version);

        // The message is created here, so the invite methods depend on Start having run first.
        message = new ShareMessage();
    }

    void Update()
    {
    }



    /// <summary>
    /// Runs on every invite so the current txt_share text is used. The image URL and link are
    /// fixed.
    /// </summary>
    public void SetInviteMessage(string msg)
    {
        message.SetShareText(msg);
        message.SetImageUrl("https://service.example/Common/images/InviteShare.png");
        message.SetShareUrl("http://site.example/app/moreapp.html");
    }


    /// <summary>
    /// 分享给微信朋友
    /// </summary>
    public void Invite_WeChat()
    {
        SetInviteMessage(txt_share.text);
        ShareSDKManager.ssdk.shareHandler = InviteResultHandler;
        ShareSDKManager.ssdk.ShareContent(PlatformType.WeChat, message.content);
    }

    /// <summary>
    /// 分享到QQ
    /// </summary>
    public void Invite_QQ()
    {
        SetInviteMessage(txt_share.text);
        ShareSDKManager.ssdk.shareHandler = InviteResultHandler;
        ShareSDKManager.ssdk.ShareContent(PlatformType.QQZone, message.content);
    }

    /// <summary>
    /// 编辑器下的分享结果回调
    /// </summary>
    IEnumerator DidEdiorInviteSuccessed(PlatformType type)
    {
        yield return new WaitForSeconds(1);
        DidInviteSuccessed(type);
    }

    /// <summary>
    /// Closes the overlay before branching. A cancel from anything but Vellania still leads to the
    /// reward request, just like a success.
    /// </summary>
    void InviteResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        PublicUIManager.instance.CloseLoading();
        Debug.Log("InviteResultHandler: "+type.ToString() +"  " +state.ToString());
        Debug.Log(MiniJson.MiniJSON.jsonEncode(result));
        if (state == ResponseState.Success)
        {
            Debug.Log("Invite result :");
            DidInviteSuccessed(type);
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log(MiniJson.MiniJSON.jsonEncode(result));
            PublicUIManager.instance.ShowAlert("邀请失败", string.Empty);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("cancel !");
            if(type == PlatformType.Vellania)
            {
                PublicUIManager.instance.ShowAlert(string.Empty, "你取消了邀请");
            }else
            {
                DidInviteSuccessed(type);
            }
        }
        else
        {
            Debug.Log("InviteResultHandler !");
        }
    }

    ActionInvitation action_invitation;

    private void DidInviteSuccessed(PlatformType type)
    {
        RequestActionInvitation();
    }

    void RequestActionInvitation()
    {
        if (action_invitation == null)
        {
            action_invitation = new ActionInvitation();
            action_invitation.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_invitation.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_invitation.onError = PublicUIManager.instance.OnActionError;
            action_invitation.onReceive = OnActionInvitation;
        }
        action_invitation.Run();
    }

    /// <summary>
    /// As with the share award, the reply holds totals that replace the local HP and crystals. In
    /// the FindFriend case the overlay stays open until OnVellaniaEventFinish closes it.
    /// </summary>
    void OnActionInvitation(int hp, int crystalNum)
    {
        GameArchive.GetGameUser().crystal = crystalNum;
        GameArchive.GetGameUser().HP = hp;
        GameArchive.SaveGameUser(null);
        if(GameData.vellaniaAction == Vellania.VellaniaAction.FindFriend)
        {
            RequestUploadEventRecord(6);
        }else
        {
            PublicUIManager.instance.CloseLoading();
            PublicUIManager.instance.ShowAlert(string.Empty, "邀请成功");
        }
    }

    #region 上传爱朋事件记录

    Vellania.VellaniaActionCheckOrAddActivityChapterRecord avtion_uploadEventRecord;

    /// <summary>
    /// The action is created once, and SetParameter replaces the chapter number before each Run.
    /// </summary>
    public void RequestUploadEventRecord(int chapterNumber)
    {
        if (avtion_uploadEventRecord == null)
        {
            avtion_uploadEventRecord = new Vellania.VellaniaActionCheckOrAddActivityChapterRecord();
            avtion_uploadEventRecord.onError = PublicUIManager.instance.OnActionError;
            avtion_uploadEventRecord.onReceive = OnVellaniaEventFinish;
        }

        avtion_uploadEventRecord.SetParameter(chapterNumber);
        avtion_uploadEventRecord.Run();
    }

    /// <summary>
    /// Last step of the FindFriend case: closes the overlay left open by OnActionInvitation and
    /// offers a way back to the event.
    /// </summary>
    void OnVellaniaEventFinish()
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert("恭喜您",
            "您已经完成找朋友的任务",
            onYes: LevelManager.BackToNewYearEvent,
            yesTxt: "返回闯年关",
            noTxt: "取消");
    }
    #endregion

    /// <summary>
    /// Unbinds the callbacks of both lazily created actions, if they were ever created.
    /// </summary>
    protected override void OnDestroy(){
        if(action_invitation != null){
            action_invitation.RemoveAllAction();
        }   
        if(avtion_uploadEventRecord != null)
        {
            avtion_uploadEventRecord.RemoveAllAction();
        }
    }
}
