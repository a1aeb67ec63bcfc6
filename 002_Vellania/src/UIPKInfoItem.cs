/*
 * PK record cell with an avatar widget for each side: sponsor on the left, invitee on the right.
 * After base.SetModel sets myPKType, the local user's side takes the user and GameUser from
 * GameArchive. The opponent's side takes the record's user with a null GameUser. For any
 * non-invitee type, the local user is drawn as sponsor. Each widget gets its side's answer time
 * and result, plus the record's overall result status.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Model;

public class UIPKInfoItem : UIPKInfoBaseItem
{
    /// <summary>
    /// 头像 微信PK时 发起者(在左侧)
    /// </summary>
    [SerializeField]
    private UIPKUser btn_left;
    /// <summary>
    /// 头像 微信PK时 被发起者(在右侧)
    /// </summary>
    [SerializeField]
    private UIPKUser btn_right;

    protected override void Start()
    {
        base.Start();
        // Avatar taps route to the base OnClickUser. Either widget may be absent.
        if (btn_left != null)
        {
            btn_left.onClickAvatar = OnClickUser;
        }

        if (btn_right != null)
        {
            btn_right.onClickAvatar = OnClickUser;
        }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="info"></param>
    /// <param name="listType">当前列表类型</param>
    public override void SetModel(PKInfo info, PKType listType)
    {
        base.SetModel(info, listType);

        //头像设置
        if (myPKType == PKType.Invitee)
        {
            if (btn_left != null)
            {
                btn_left.SetModel(info.sponsorUser, null, info.sponsorAnswerRecord.useTime, info.resultStatus, info.GetSponsorResultStatus());
            }

            if (btn_right != null)
            {
                btn_right.SetModel(GameArchive.GetUser(), GameArchive.GetGameUser(), info.inviteeAnswerRecord.useTime, info.resultStatus, info.GetInviteeResultStatus());
            }
        }
        else
        {
            if (btn_left != null)
            {
                btn_left.SetModel(GameArchive.GetUser(), GameArchive.GetGameUser(), info.sponsorAnswerRecord.useTime, info.resultStatus, info.GetSponsorResultStatus());
            }

            if (btn_right != null)
            {
                btn_right.SetModel(info.inviteeUser, null, info.inviteeAnswerRecord.useTime, info.resultStatus, info.GetInviteeResultStatus());
            }
        }
    }
}
