/*
 * Drives the friends screen, switching between the ranking, friends and invite tabs and, inside
 * friends, between the my-friend and add-friend panels. Each toggle's change handler shows or
 * hides its own panel, so what is on screen follows the toggles. Start picks the opening tab from
 * LevelManager.page and then resets that page to None. Row clicks from both friend panels open one
 * shared friend-detail panel. Escape from PublicUIManager closes that detail panel before it
 * leaves the screen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友页面界面管理器
/// </summary>
public class UIFriendManager : MonoBehaviour
{
    /// <summary>
    /// 背景图
    /// </summary>
    public Image img_background;
    /// <summary>
    /// 排行榜toggle
    /// </summary>
    public ToggleGraphics tog_ranking;
    /// <summary>
    /// 好友toggle
    /// </summary>
    public ToggleGraphics tog_friend;
    /// <summary>
    /// 邀请toggle
    /// </summary>
    public ToggleGraphics tog_invite;
    /// <summary>
    /// 好友group
    /// </summary>
    public GameObject group_friend;
    /// <summary>
    /// 我的好友toggle
    /// </summary>
    public ToggleGraphics tog_myFriend;
    /// <summary>
    /// 添加好友toggle
    /// </summary>
    public ToggleGraphics tog_addFriend;

    public Button btn_back;
    /// <summary>
    /// 显示邀请好友界面
    /// </summary>
    public UIPanelInvite panel_invite;
    /// <summary>
    /// 显示排行榜界面
    /// </summary>
    public UIRankingManager panel_ranking;
    /// <summary>
    /// 显示添加好友界面
    /// </summary>
    public UIPanelAddFriend panel_addFriend;
    /// <summary>
    /// 显示好友界面
    /// </summary>
    public UIPanelMyFriend panel_myFriend;
    public UIPanelShowFriend panel_friendShow;

    void Start()
    {
        PublicUIManager.instance.onClickEscape += OnClickEscape;
        var share = ShareSDKManager.ssdk;
        // Inviting needs WeChat or QQ installed. Without either client, the invite tab is hidden.
        bool wx = share.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat);
        bool qq = share.IsClientValid(cn.sharesdk.unity3d.PlatformType.QQ);
        tog_ranking.onValueChanged.AddListener(OnChangeRanking);
        tog_friend.onValueChanged.AddListener(OnChangeFriend);
        tog_invite.onValueChanged.AddListener(OnChangeInvite);
        tog_myFriend.onValueChanged.AddListener(OnChangeMyFriend);
        tog_addFriend.onValueChanged.AddListener(OnChangeAddFriend);
        tog_invite.SetActive(wx || qq);
        btn_back.onClick.AddListener(OnClickBack);
        panel_addFriend.onClickCell = OnClickAddFriendCell;
        panel_myFriend.onClickCell = OnClickMyFriendCell;
        // The opening tab depends on where the player came from. The new-year event asks for the
        // invite tab; when inviting is unavailable, the screen shows an alert and falls back to
        // the friends tab.
        if (LevelManager.page == Model.LevelPage.Ranking)
        {
            tog_ranking.isOn = true;
        }
        else if (LevelManager.page == Model.LevelPage.NewYearEvent)
        {
            if (tog_invite.activeSelf)
            {
                tog_invite.isOn = true;
            }
            else
            {
                if (GameData.vellaniaAction == Vellania.VellaniaAction.FindFriend)
                {
                    // During the FindFriend task, confirming the alert returns to the new-year
                    // event.
                    PublicUIManager.instance.ShowAlert(string.Empty, "您需要安装微信或QQ才能邀请好友", true, false, LevelManager.BackToNewYearEvent, null, "确定", "取消");
                }
                else
                {
                    PublicUIManager.instance.ShowAlert(string.Empty, "您需要安装微信或QQ才能邀请好友", true, false, null, null, "确定", "取消");

                }
                tog_friend.isOn = true;
            }

        }
        else
        {
            tog_friend.isOn = true;
        }
        // Reset so that the next entry opens on the friends tab unless the page is set again.
        LevelManager.page = Model.LevelPage.None;

    }


    void OnClickEscape()
    {
        if (panel_friendShow.activeSelf)
        {
            panel_friendShow.Close();
        }
        else
        {
            OnClickBack();
        }
    }

    void OnChangeRanking(bool isOn)
    {
        panel_ranking.SetActive(isOn);
        // The shared background is turned off while the ranking panel shows.
        img_background.enabled = !isOn;
    }

    void OnChangeInvite(bool isOn)
    {
        Debug.Log("OnChangeInvite:" + isOn);
        panel_invite.SetActive(isOn);
    }

    void OnChangeFriend(bool isOn)
    {
        if (isOn)
        {
            // Coming back to the friends tab restores whichever sub-panel toggle is still on. If
            // neither is on, the my-friend toggle is turned on, and its own handler is left to
            // show that panel.
            if (tog_myFriend.isOn || tog_addFriend.isOn)
            {
                if (tog_myFriend.isOn)
                {
                    panel_myFriend.SetActive(tog_myFriend.isOn);
                }
                if (tog_addFriend.isOn)
                {
                    panel_addFriend.SetActive(tog_addFriend.isOn);
                }
            }
            else
            {
                tog_myFriend.isOn = isOn;
            }

        }
        else
        {
            // Leaving the tab hides both sub-panels without changing their toggles, so the choice
            // is kept for the next visit.
            panel_myFriend.SetActive(isOn);
            panel_addFriend.SetActive(isOn);
        }
        group_friend.SetActive(isOn);
    }

    void OnChangeMyFriend(bool isOn)
    {
        // The selected sub-tab sits at x 5 and an unselected one at x 28, so selecting it shifts
        // it 23 units left; the add-friend tab does the same at y -125.
        tog_myFriend.rectTransform.anchoredPosition = isOn ? new Vector2(5, 0) : new Vector2(28, 0);
        panel_myFriend.SetActive(isOn);
    }

    void OnChangeAddFriend(bool isOn)
    {
        tog_addFriend.rectTransform.anchoredPosition = isOn ? new Vector2(5, -125) : new Vector2(28, -125);
        panel_addFriend.SetActive(isOn);
    }

    void OnClickBack()
    {
        // Back returns to the new-year event during the FindFriend task, and to the start menu
        // otherwise.
        if (GameData.vellaniaAction == Vellania.VellaniaAction.FindFriend)
        {
            LevelManager.BackToNewYearEvent();
        }
        else
        {
            LevelManager.GotoStartMenu();
        }
    }

    void OnClickShowFriend()
    {
        panel_friendShow.SetActive(true);
    }


    void OnClickAddFriendCell(Model.User user, Model.GameUser gameUser, int type)
    {
        // The add-friend path also passes the list type and true. The my-friend path passes only
        // the two users.
        panel_friendShow.SetModel(user, gameUser, type, true);
        OnClickShowFriend();
    }
    void OnClickMyFriendCell(Model.User user, Model.GameUser gameUser)
    {
        panel_friendShow.SetModel(user, gameUser);
        OnClickShowFriend();
    }

    void OnDestroy()
    {
        // Unsubscribing removes the event's reference to this manager once the manager is
        // destroyed.
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
    }


}
