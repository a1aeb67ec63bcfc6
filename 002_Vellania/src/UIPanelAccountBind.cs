/*
 * Account-binding page: each of the three platform buttons shows the bound nickname and is
 * disabled once bound, or shows the platform name and stays clickable; clicking an unbound one
 * calls the base class's bind method. The WeChat button is hidden when the WeChat client is not
 * installed, and after a user update an unverified phone sends the player to phone verification.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
/// <summary>
/// 帐号绑定
/// </summary>
public class UIPanelAccountBind : UIPanelAccountBindBase
{

    public Button btn_back;

    protected override void Start()
    {
        base.Start();

        btn_back.onClick.AddListener(OnClickBack);
    }

    void OnClickBack()
    {
        LevelManager.GotoStartMenu();
    }

    protected override void SetAccount()
    {
        if (user.IsBindVellania())
        {
            btn_vellania.text = user.vellaniaNickname;
            btn_vellania.interactable = false;
        }
        else
        {
            btn_vellania.text = "家园平台";
            btn_vellania.interactable = true;
        }

        if (user.IsBindQQ())
        {
            btn_qq.text = user.qqNickname;
            btn_qq.interactable = false;
        }
        else
        {
            btn_qq.text = "Q  Q";
            btn_qq.interactable = true;
        }

        if (user.IsBindWeChat())
        {
            btn_wechat.text = user.wechatNickname;
            btn_wechat.interactable = false;
        }
        else
        {
            btn_wechat.text = "微 信";
            btn_wechat.interactable = true;
        }

        // 判断微信是否已安装
        var isWeChatInstelled = ShareSDKManager.ssdk.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat);
        // Runs after the WeChat label is set, so the button is hidden whether or not it is bound.
        btn_wechat.gameObject.SetActive(isWeChatInstelled);
    }

    protected override void OnClickVellania()
    {
        // Clicks do nothing until a user is loaded, and a platform already bound does nothing
        // either.
        if (user == null) return;
        if (!user.IsBindVellania())
        {
            BindVellania();
        }
    }
    protected override void OnClickWeChat()
    {
        if (user == null) return;
        if (!user.IsBindWeChat())
        {
            BindWeChat();
        }
    }
    protected override void OnClickQQ()
    {
        if (user == null) return;
        if (!user.IsBindQQ())
        {
            BindQQ();
        }
    }
    protected override void OnUpdateUser()
    {
        // Passes false to GotoPhoneVerifies, where UILoginManager passes true after a login with
        // no registered user.
        if (!user.phoneVerified)
        {
            LevelManager.GotoPhoneVerifies(false);
        }
    }
}
