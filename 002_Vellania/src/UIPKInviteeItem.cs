/*
 * PK record cell showing only the opponent. After base.SetModel it shows the state button
 * according to isShowPKState and picks a target: the sponsor when the local user is invitee, the
 * invitee otherwise. It writes a line saying who challenged whom and loads the target's avatar
 * when only its URL is known. A photo tap reports the target with no GameUser.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIPKInviteeItem : UIPKInfoBaseItem
{
    /// <summary>
    /// 发起PK消息模板
    /// </summary>
    public Button btn_photo;
    public RawImage rawimg_photo;
    public Text txt_info;

    private User targetUser;

    protected override void Start()
    {
        base.Start();
        btn_photo.onClick.AddListener(OnClickPhoto);
    }

    public override void SetModel(PKInfo info, PKType listType)
    {
        base.SetModel(info, listType);

        if (btn_pkState != null)
        {
            btn_pkState.gameObject.SetActive(isShowPKState);
        }
        if (myPKType == PKType.Invitee)
        {
            targetUser = model.sponsorUser;
            txt_info.text = string.Format("{0}\n向您发起了对战", targetUser.nickname);
        }
        else
        {
            targetUser = model.inviteeUser;
            txt_info.text = string.Format("您向：{0}\n发起了对战", targetUser.nickname);
        }

        rawimg_photo.texture = targetUser.avatar;
        if (!string.IsNullOrEmpty(targetUser.avatarUrl) && targetUser.avatar == null)
        {
            NetworkOperate.instance.LoadPhoto(targetUser, OnLoadPhoto);
        }
    }

    void OnLoadPhoto(User user, Texture2D texture, bool isError)
    {
        user.avatar = texture;
        // Compares with the current target so that a late download for a previous record is not
        // shown.
        if (!isError && targetUser.id == user.id)
        {
            rawimg_photo.texture = texture;
        }
    }

    void OnClickPhoto()
    {
        OnClickUser(targetUser, null);
    }
}
