/*
 * Profile popup for another player. SetUser fills the identity fields. SetGameUser either fills
 * title, points, rescued animals and PK win, draw and loss rates from given data, or clears them
 * and fetches the full profile from the server. That reply passes through SetUser and SetGameUser
 * again, which then fill the stats. The add button, when shown, sends a friend request carrying
 * the stored type.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIPanelShowFriend : UIPanel
{
    public RawImage rawimg_photo;
    public Image img_vip;
    public Image img_realNameFlag;
    public Text txt_levelName;
    public Text txt_point;
    public Text txt_animal;
    public Text txt_nickname;
    public Text txt_age;
    public Text txt_sex;
    public Text txt_school;
    public Text txt_class;
    public Button btn_add;
    public Button btn_close;

    public UIPKRateItem item_win;
    public UIPKRateItem item_draw;
    public UIPKRateItem item_lose;

    User user;
    int type;

    ActionAddFriend action_addFriend;
    ActionShowUser action_showUser;

    protected override void Start()
    {
        base.Start();

        btn_add.onClick.AddListener(OnClickAddFriend);
        btn_close.onClick.AddListener(Close);
    }

    public void SetModel(User user, GameUser gameUser)
    {
        // The two-argument form hides the add button and uses type 1.
        SetModel(user, gameUser, 1, false);
    }

    /// <summary>
    /// The gameUser argument is not used: stats are cleared and then fetched with a show-user
    /// request for this player.
    /// </summary>
    public void SetModel(User user, GameUser gameUser, int type,bool isAdd = true)
    {
        this.type = type;
        btn_add.gameObject.SetActive(isAdd);
        // SetUser runs first because SetGameUser(null) requests stats for the stored user's id.
        SetUser(user);
        SetGameUser(null);
    }

    public void SetUser(User user)
    {
        // Fields are redrawn only when no user is stored or the id differs, so the reply for the
        // same player does not redraw the avatar and text.
        if (this.user == null || this.user.id != user.id)
        {
            this.user = user;

            rawimg_photo.texture = user.avatar;
            txt_nickname.text = user.nickname;
            txt_age.text = string.Format("年龄：{0}", user.age);
            // A sex value of 0 shows female and any other value shows male.
            txt_sex.text = string.Format("性别：{0}", user.sex == 0 ? "女" : "男");
            txt_school.text = string.Format("学校：{0}", user.school);
            txt_class.text = string.Format("班级：{0}", user.className);
        }
    }

    public void SetGameUser(GameUser gameUser)
    {
        if (gameUser == null)
        {
            // Empty labels and zero counts stay until the request made below answers.
            txt_levelName.text = string.Empty;
            txt_point.text = string.Format("积分：");
            txt_animal.text = string.Format("解救动物：");
            item_win.SetText("胜 利", 24, 0, 0);
            item_draw.SetText("平 局", 24, 0, 0);
            item_lose.SetText("失 败", 24, 0, 0);
            RequestShowUser(user.id);
        }
        else
        {
            txt_levelName.text = string.Format("称号：{0}", gameUser.levelName);
            txt_point.text = string.Format("积分：{0}", gameUser.point);
            txt_animal.text = string.Format("解救动物：{0}", gameUser.saveAnimalCount);
            // Each rate item gets its own count together with the total PK count.
            item_win.SetText("胜 利", 24, gameUser.pkWinCount, gameUser.pkCound);
            item_draw.SetText("平 局", 24, gameUser.pkDrawCount, gameUser.pkCound);
            item_lose.SetText("失 败", 24, gameUser.pkLoseCount, gameUser.pkCound);
        }
    }

    private void OnClickAddFriend()
    {
        // Uses the type from the last SetModel call, which is 1 for the two-argument form.
        RequestAddFriend(user.id, string.Format("你好，我是来自{0}的{1}，我们做好朋友吧。", GameArchive.GetUser().school, GameArchive.GetUser().nickname), type);
    }

    private void RequestAddFriend(string targetId, string note, int type)
    {
        if (action_addFriend == null)
        {
            action_addFriend = new ActionAddFriend();
            action_addFriend.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_addFriend.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_addFriend.onError = PublicUIManager.instance.OnActionError;
            action_addFriend.onReceive = OnReceiveAddFriend;
        }
        action_addFriend.SetParameter(targetId, note, type);
        action_addFriend.Run();
        PublicUIManager.instance.ShowLoading();
    }

    private void OnReceiveAddFriend()
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert(string.Empty, "好友申请已发送，请耐心等待回复",
                    true, false, null, null, "确定", "取消");
    }

    private void RequestShowUser(string userId)
    {
        PublicUIManager.instance.ShowLoading();

        if (action_showUser == null)
        {
            action_showUser = new ActionShowUser();
            action_showUser.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_showUser.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_showUser.onError = PublicUIManager.instance.OnActionError;
            action_showUser.onReceive = OnReceiveShowUser;
        }
        action_showUser.SetParameter(userId);
        action_showUser.Run();
    }

    private void OnReceiveShowUser(User user, GameUser gameUser)
    {
        PublicUIManager.instance.CloseLoading();
        SetUser(user);
        SetGameUser(gameUser);
    }

    protected override void OnDestroy()
    {   
        base.OnDestroy();
        
        // Each action that was created has RemoveAllAction called on it when the popup is
        // destroyed.
        if (action_showUser != null)
        {
            action_showUser.RemoveAllAction();
        } 
        
        if (action_addFriend != null)
        {
            action_addFriend.RemoveAllAction();
        }
        
    }
}
