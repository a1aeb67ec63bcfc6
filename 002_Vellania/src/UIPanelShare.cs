/*
 * Share panel for the UIPanelBaseShare base. Start shows each platform button only when that
 * client is installed, and shows the btn_VELLANIA button only for non-teacher users. Every
 * platform button records sharePlatformType, then either hands control to onClickShareButton or
 * goes through OnClickShare. OnClickShare defers to onBeforeShare or calls ShareToSelectPlatform,
 * which dispatches to the matching Share_ method. buttonGroupIsOutPanel picks the layout: when
 * true, the button group shows first and Hide returns to it instead of hiding.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Extension;
using cn.sharesdk.unity3d;

public class UIPanelShare : UIPanelBaseShare {

    public GameObject panel_share;
    public Text txt_title;

    /// <summary> 按钮组是否是在panel_share的外面 </summary>
    public bool buttonGroupIsOutPanel = false;
    public Button btn_close;
    public Button btn_share;//分享按钮

    public Button btn_wechatMoments;//微信朋友圈
    public Button btn_wechat;//微信好友
    public Button btn_VELLANIA;//教育平台
    public Button btn_QQ;//QQ好友
    public Button btn_QZone;//QQ空间
    public Action onClickShareButton;
    public Action onBeforeShare;

    protected override void Start() {
        base.Start();
        //判断是否安装了微信
        bool IsWechatValid = ShareSDKManager.ssdk.IsClientValid(PlatformType.WeChat);
        // IsClientValid results decide visibility once at Start, so installing a client later is
        // not reflected until the panel starts again.
        bool IsQQClientValid = ShareSDKManager.ssdk.IsClientValid(PlatformType.QQ);
        bool showVELLANIA = !GameArchive.GetUser().isTeacher;
        btn_QQ.SetActive(IsQQClientValid);
        btn_QZone.SetActive(IsQQClientValid);
        btn_wechat.SetActive(IsWechatValid);
        btn_wechatMoments.SetActive(IsWechatValid);
        btn_VELLANIA.SetActive(showVELLANIA);
        btn_close.onClick.AddListener(Hide);
        btn_VELLANIA.onClick.AddListener(OnClickVELLANIA);
        btn_QQ.onClick.AddListener(OnClickQQ);
        btn_QZone.onClick.AddListener(OnClickQZone);
        btn_wechat.onClick.AddListener(OnClickWechat);
        btn_wechatMoments.onClick.AddListener(OnClickMoments);
        
        if (buttonGroupIsOutPanel)
        {
            txt_title.text = "分  享";
            //如果按钮组在外面的话，打开此脚本优先显示按钮组
            if (btn_share != null)
            {
                btn_share.gameObject.SetActive(true);
                // btn_share shares to whatever sharePlatformType holds at that moment, which is
                // the platform last set by a platform button.
                btn_share.onClick.AddListener(OnClickShare);
            }
            ShowButtonGroup();
        }
        else {
            txt_title.text = "分享到";
            //按钮组在里面的话优先显示分享面板
            if (btn_share != null)
            {
                btn_share.gameObject.SetActive(false);
            }
            Show();
        }
    }

    /// <summary> 分享到朋友圈  </summary>
    private void OnClickMoments()
    {
        // The platform is set before branching, so an external onClickShareButton handler can
        // later call the public ShareToSelectPlatform and reach the chosen platform.
        sharePlatformType = PlatformType.WeChatMoments;
        //如果是外部控制需求 （如：成长档案分享）
        if (buttonGroupIsOutPanel)
        {
            if (onClickShareButton != null)
            {
                onClickShareButton();
            }
            return;
        }
        OnClickShare();
    }
    /// <summary> 分享到微信好友 </summary>
    private void OnClickWechat()
    {
        sharePlatformType = PlatformType.WeChat;
        if (buttonGroupIsOutPanel)
        {
            if (onClickShareButton != null)
            {
                onClickShareButton();
            }
            return;
        }
        OnClickShare();
    }
    /// <summary> 教育平台  </summary>
    private void OnClickVELLANIA() {
        sharePlatformType = PlatformType.Vellania;
        if (buttonGroupIsOutPanel)
        {
            if (onClickShareButton != null)
            {
                onClickShareButton();
            }
            return;
        }
        OnClickShare();
    }
    /// <summary> 分享到 到QQ好友 </summary>
    private void OnClickQQ()
    {
        sharePlatformType = PlatformType.QQ;
        if (buttonGroupIsOutPanel)
        {
            if (onClickShareButton != null)
            {
                onClickShareButton();
            }
            return;
        }
        OnClickShare();
    }
    /// <summary> 分享到QQ空间按钮  </summary>
    private void OnClickQZone()
    {
        sharePlatformType = PlatformType.QZone;
        if (buttonGroupIsOutPanel)
        {
            if (onClickShareButton != null)
            {
                onClickShareButton();
            }
            return;
        }
        OnClickShare();
    }
    /// <summary>
    /// When onBeforeShare is set it replaces the share call here, so whoever sets it must call
    /// ShareToSelectPlatform for the share to go ahead.
    /// </summary>
    private void OnClickShare() {
        if (onBeforeShare != null)
        {
            onBeforeShare();
        }
        else {
            ShareToSelectPlatform();
        }
    }

    /// <summary> 调起第三方平台，截图文件是否存在在这里没有处理 </summary>
    public void ShareToSelectPlatform()
    {
        Debug.Log("ShareToSelectPlatform:" + GameData.vellaniaAction);
        Debug.Log("ShareToSelectPlatform:" + GameData.preVellaniaAction);
        // The two logs above show the values before this copy; afterward preVellaniaAction holds
        // the current action.
        GameData.preVellaniaAction = GameData.vellaniaAction;
        // A platform type with no case here shares nothing.
        switch (sharePlatformType)
        {
            case PlatformType.WeChat:
                Share_WeChat();
                break;
            case PlatformType.WeChatMoments:
                Share_WeChatMoments();
                break;
            case PlatformType.Vellania:
                Share_Vellania();
                break;
            case PlatformType.QQ:
                Share_QQ();
                break;
            case PlatformType.QZone:
                Share_Qzone();
                break;
        }
    }

    /// <summary>
    /// base.Show runs before the group is made visible; afterward panel_share is inactive and
    /// buttonGroup is active. ShowSharePanel is the mirror image.
    /// </summary>
    public void ShowButtonGroup() {
        base.Show();
        CloseSharePanel();
        if (!buttonGroup.gameObject.activeSelf)
        {
            buttonGroup.gameObject.SetActive(true);
        }
    }

    public void CloseButtonGroup() {
        if (buttonGroup.gameObject.activeSelf)
        {
            buttonGroup.gameObject.SetActive(false);
        }
    }

    public void ShowSharePanel() {
        base.Show();
        CloseButtonGroup();
        if (!panel_share.activeSelf)
        {
            panel_share.SetActive(true);
        }
    }

    public void CloseSharePanel() {
        if (panel_share.activeSelf)
        {
            panel_share.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the two methods above, this makes both panel_share and buttonGroup visible before
    /// base.Show.
    /// </summary>
    public override void Show()
    {
        if (!panel_share.activeSelf)
        {
            panel_share.SetActive(true);
        }
        if (!buttonGroup.gameObject.activeSelf)
        {
            buttonGroup.gameObject.SetActive(true);
        }
        base.Show();
    }

    /// <summary>
    /// In the outside-group layout, closing leads back to the button group and base.Hide is not
    /// called, so onHide is raised here directly.
    /// </summary>
    public override void Hide()
    {
        //如果按钮组是在外面，先打开
        if (buttonGroupIsOutPanel)
        {
            ShowButtonGroup();
            //触发隐藏事件
            if (onHide != null)
            {
                onHide();
            }
        }
        else {
            base.Hide();
        } 

    }
}
