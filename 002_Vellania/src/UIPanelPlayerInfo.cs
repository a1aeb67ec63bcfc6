/*
 * Shows the logged-in player's profile. Start sets placeholder labels, locks editing and sends an
 * ActionMe request, and sends errors, forced upgrades and logged-out cases to PublicUIManager
 * handlers. When the reply arrives, the user and game user are saved to GameArchive and then shown
 * through Show and SetUser, and only then is editing enabled. SetUser reads game stats from
 * GameArchive instead of taking them as a parameter, so the save has to happen before the display.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelPlayerInfo : UIPanel {

    public Button btn_back;

    public UIUserPhoto userPhoto;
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
    public Text txt_phone;
    public Button btn_phoneVerified;
    public Text txt_vellania;
    public Text txt_wechat;
    public Text txt_qq;

    public Button btn_edit;

    public UIPKRateItem item_win;
    public UIPKRateItem item_draw;
    public UIPKRateItem item_lose;

    public User user {
        get;
        private set;
    }

    protected override void Start() {
        base.Start();

        // Label-only placeholders until data arrives; SetUser rewrites them with the nicknames
        // appended.
        txt_vellania.text = "爱上学：";
        txt_wechat.text = "微信：";
        txt_qq.text = "Q  Q：";
        // Editing stays locked until OnMeReceive has filled the panel.
        btn_edit.interactable = false;
        img_realNameFlag.enabled = false;

        btn_phoneVerified.onClick.AddListener(OnClickPhoneVerified);

        ActionMe action = new ActionMe();
        action.onError = PublicUIManager.instance.OnActionError;
        action.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        action.onNotLogin = PublicUIManager.instance.OnNotLogin;
        action.onReceive = OnMeReceive;
        action.Run();
    }

    void Update() {
        
    }

    void OnMeReceive(Model.User user, Model.GameUser gameUser) {
        // Saving comes first because SetUser reads the game user back through
        // GameArchive.GetGameUser.
        GameArchive.SaveUser(user);
        GameArchive.SaveGameUser(gameUser);

        Show(user, true);

        // 允许编辑
        btn_edit.interactable = true;
    }

    public void SetGameUser(Model.GameUser user) {
        txt_levelName.text = string.Format("称号：{0}", user.levelName);
        txt_point.text = string.Format("积 分：{0}", user.point);
        txt_animal.text = string.Format("解救动物：{0}", user.saveAnimalCount);

        // Each row gets its own count against the same total PK count.
        item_win.SetText("胜 利", 14, user.pkWinCount, user.pkCound);
        item_draw.SetText("平 局", 14, user.pkDrawCount, user.pkCound);
        item_lose.SetText("失 败", 14, user.pkLoseCount, user.pkCound);
    }

    /// <summary>
    /// 点击手机号码验证
    /// </summary>
    void OnClickPhoneVerified() {
        LevelManager.GotoPhoneVerifies(false);
    }

    void SetPhoneNumberState() {
        // A null or empty phone number leaves the button clickable with a prompt; any number
        // disables it. This reads the user property, so SetUser has to assign it first.
        if(string.IsNullOrEmpty(user.phoneNumber)) {
            btn_phoneVerified.interactable = true;
            btn_phoneVerified.text = "验证奖励水晶";
        } else {
            btn_phoneVerified.interactable = false;
            btn_phoneVerified.text = "已 验 证";
        }
    }

    public void Show(Model.User user, bool isEdit) {
        Show();

        // The panel is always shown, but fields are filled only when editing is requested and a
        // user is given; otherwise the earlier content stays.
        if(isEdit == false || user == null) return;
        SetUser(user);
    }

    public void SetUser(Model.User user) {
        this.user = user;

        SetGameUser(GameArchive.GetGameUser());

        txt_nickname.text = user.nickname;
        txt_age.text = string.Format("年 龄：{0}", user.age);
        // Sex 0 shows female; any other value shows male.
        txt_sex.text = string.Format("性 别：{0}", user.sex == 0 ? "女" : "男");
        txt_school.text = string.Format("学 校：{0}", user.school);
        txt_class.text = string.Format("班 级：{0}", user.className);
        txt_phone.text = string.Format("手机号码：{0}", user.phoneNumber);

        // The texture is assigned even when it is null, and a download starts only when there is
        // no avatar but a non-empty URL.
        userPhoto.rawimg_photo.texture = user.avatar;
        if(user.avatar == null && !string.IsNullOrEmpty(user.avatarUrl)) {
            userPhoto.LoadUserPhoto(user);
        }

        txt_vellania.text = string.Format("爱上学：{0}", user.vellaniaNickname);
        txt_qq.text = string.Format("Q  Q：{0}", user.qqNickname);
        txt_wechat.text = string.Format("微信：{0}", user.wechatNickname);

        // 实名认证标识
        img_realNameFlag.enabled = user.IsCredentialVerified;

        // The VIP icon shows if any one of the three islands has been bought.
        img_vip.enabled = GameArchive.GetIsland(IslandType.Wood).isBuyed
            || GameArchive.GetIsland(IslandType.Fire).isBuyed
            || GameArchive.GetIsland(IslandType.Ice).isBuyed;

        SetPhoneNumberState();
    }
}
