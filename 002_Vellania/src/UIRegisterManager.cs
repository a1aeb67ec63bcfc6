/*
 * Drives sign-up and re-login. It steps through sex, age and nickname, then phone verification,
 * login or account selection, and optionally identity verification, storing each answer on the
 * archived user. The Intent can open the phone, account-selection or identity page directly. The
 * "only" flags from the Intent then decide whether a finished update shows the success panel or
 * returns to the start menu. Login and profile update each run through one reusable action object,
 * created on first use, whose callbacks are cleared when the scene is destroyed.
 */
using DG.Tweening;
using Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIRegisterManager : Scene
{
    public const string KEY_SELECT_USER = "KeySelectUser";
    public const string KEY_ONLY_PHONE_VERIFIES = "KeyOnlyPhoneVerifies";
    public const string KEY_ONLY_CREDENTIAL_VERIFIES = "KeyOnlyCredentialVerifies";

    public UIPanelSelectSex panel_sex;
    public UIPanelSelectAge panel_age;
    public UIPanelCreateNickname panel_name;
    public UIPanelPhoneVerifies panel_phone;
    public UIPanelSelectUser panel_user;
    public UIPanelCreateSuccess panel_success;
    public UIPanelCredentialVerifies panel_credential;

    private bool isOnlyPhoneVerifies;
    private bool isOnlyCredentialVerifies;
    private ActionLogin action_login;
    private ActionUpdateUser action_updateUser;


    #region Awake/Start/OnDestroy

    private void Start()
    {
        PublicUIManager.instance.onClickEscape += OnClickEscape;
        // Every step panel starts hidden, and exactly one is then turned on by the page switch.
        HideAllPanel();
        onLastBack = LevelManager.GotoStartMenu;
        Intent intent = GetIntent();
        LevelPage page = LevelPage.None;
        if (null != intent)
        {
            page = intent.page;
            isOnlyPhoneVerifies = intent.GetBoolExtra(KEY_ONLY_PHONE_VERIFIES, false);
            isOnlyCredentialVerifies = intent.GetBoolExtra(KEY_ONLY_CREDENTIAL_VERIFIES, false);
            Debug.Log("isOnlyPhoneVerifies:" + isOnlyPhoneVerifies);
            Debug.Log("isOnlyCredentialVerifies:" + isOnlyCredentialVerifies);
            // A phone-only visit also counts as credential-only, so OnUpdateUser goes back to the
            // start menu instead of the success panel.
            if (isOnlyPhoneVerifies && !isOnlyCredentialVerifies)
            {
                isOnlyCredentialVerifies = true;
            }
        }

        switch (page)
        {
            case LevelPage.Phone:
                panel_phone.isOnlyPhoneVerifies = isOnlyPhoneVerifies;
                panel_phone.SetActive(true);
                break;
            case LevelPage.SelectUser:
                // An absent extra gives an empty array, so the selection panel always gets a
                // non-null list.
                panel_user.userArray = intent.GetExtra<User[]>(KEY_SELECT_USER, new User[0]);
                panel_user.SetActive(true);
                break;
            case LevelPage.Credential:
                panel_credential.isOnlyCredentialVerifies = isOnlyCredentialVerifies;
                panel_credential.SetActive(true);
                break;
            default:
                panel_sex.SetActive(true);
                break;
        }


        // The callbacks are set after the switch, but still within Start, before any panel can be
        // clicked.
        panel_sex.onSelectSex = OnSelectSex;
        panel_age.onSelectAge = OnSelectAge;
        panel_name.onCreateNickName = OnCreateNickName;
        panel_user.onClickChange = OnChangeUser;
        panel_user.gotoLogin = Login;
        panel_phone.onBindPhone = OnDidLogin;
        panel_phone.onNextStep = OnPhoneVerifiesNextStep;
        panel_credential.requestUpdateUser = RequestUpdateUser;
    }

    #endregion

    private void HideAllPanel()
    {
        panel_sex.SetActive(false);
        panel_age.SetActive(false);
        panel_name.SetActive(false);
        panel_user.SetActive(false);
        panel_phone.SetActive(false);
        panel_credential.SetActive(false);
        panel_success.SetActive(false);
    }

    //性别
    private void OnSelectSex(int sex)
    {
        GameArchive.GetUser().sex = sex;
        HideAllPanel();
        panel_age.SetActive(true);
    }

    //年龄
    private void OnSelectAge(int age)
    {
        GameArchive.GetUser().age = age;
        HideAllPanel();
        panel_name.SetActive(true);
        panel_name.Init();
    }

    //昵称
    private void OnCreateNickName(string nickname)
    {
        GameArchive.GetUser().nickname = nickname;
        HideAllPanel();
        // An unregistered user without a verified phone must verify it (with one, it logs in with
        // it); a registered one with a verified phone updates the profile directly.
        if (GameArchive.GetUser().IsNotRegister())
        {
            if (!GameArchive.GetUser().phoneVerified)
            {
                // An unregistered user without a verified phone is sent to phone verification with
                // the Intent's flag. With a verified phone, the saved number is used to continue
                // at once.
                panel_phone.isOnlyPhoneVerifies = isOnlyPhoneVerifies;
                panel_phone.SetActive(true);
            }
            else
                OnPhoneVerifiesNextStep(GameArchive.GetUser().phoneNumber);
        }
        else if (!GameArchive.GetUser().phoneVerified)
        {
            // A registered user without a verified phone always goes through the full phone step,
            // whatever the Intent flag says.
            panel_phone.isOnlyPhoneVerifies = false;
            panel_phone.SetActive(true);
        }
        else
        {
            RequestUpdateUser(GameArchive.GetUser());
        }
    }

    void OnPhoneVerifiesNextStep(string phone)
    {
        GameArchive.GetUser().phoneNumber = phone;
        // With no login, the user is saved and logged in with the entered number. An existing
        // login only has its profile updated.
        if (!GameArchive.IsLogin())
        {
            GameArchive.SaveUser();
            Login(GameArchive.GetUser());
        }
        else
        {
            RequestUpdateUser(GameArchive.GetUser());
        }
    }

    private void OnChangeUser(User user)
    {
        if (null != user)
        {
            User localUser = GameArchive.GetUser();
            // The chosen server account keeps its own bindings and profile. Only the fields it
            // lacks are filled from the local user before it replaces the archived one.
            if (!user.IsBindVellania())
            {
                user.openVELLANIA = localUser.openVELLANIA;
            }
            if (!user.IsBindQQ())
            {
                user.openQQ = localUser.openQQ;
            }
            if (!user.IsBindWeChat())
            {
                user.openWeChat = localUser.openWeChat;
            }
            if (string.IsNullOrEmpty(user.nickname))
            {
                user.nickname = localUser.nickname;
            }
            if (string.IsNullOrEmpty(user.avatarUrl))
            {
                user.avatarUrl = localUser.avatarUrl;
            }
            // An account with no age has not finished sign-up: it takes the local age and sex.
            if (user.age <= 0)
            {
                user.age = localUser.age;
                user.sex = localUser.sex;
            }
            GameArchive.SaveUser(user);
        }
        // A null user skips the merge but still moves on to the phone panel.
        panel_user.Hide();
        panel_phone.Show();
        Debug.Log("在PanelSelectUser界面，选择一个账号后，点击更换绑定的手机。");
    }

    #region 接口
    private void Login(User user)
    {
        // The action is created once and reused; each call only sets new parameters and runs it
        // again.
        if (null == action_login)
        {
            action_login = new ActionLogin();
            action_login.onReceive = OnDidLogin;
            action_login.onError = OnLoginError;
            action_login.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }
        action_login.SetParameter(user);
        action_login.Run();
    }

    private void OnDidLogin(User[] user, GameUser[] gameUser)
    {
        // Phone binding reports no reward, so it goes through with a crystal reward of 0.
        OnDidLogin(user, gameUser, 0);
    }

    private void OnDidLogin(User[] user, GameUser[] gameUser, int rewardCrystal)
    {
        PublicUIManager.instance.CloseLoading();
        // Exactly one account is taken as the login. Zero or several accounts go to the selection
        // panel instead.
        if (user.Length == 1)
        {
            GameArchive.SaveUser(user[0]);
            GameArchive.SaveGameUser(gameUser[0]);
            // An account without an age has not finished sign-up, so the flow restarts at sex
            // selection.
            if (user[0].age <= 0)
            {
                HideAllPanel();
                panel_sex.Show();
            }
            else
            {
                if (GameData.vellaniaAction == Vellania.VellaniaAction.NewYearCard)
                {
                    LevelManager.GotoLoading2017NewYear();
                }
                else
                {

                    if (isOnlyPhoneVerifies)
                    {
                        // In the phone-only flow, a positive reward is announced before moving on
                        // to the identity check.
                        if (rewardCrystal > 0)
                        {
                            PublicUIManager.instance.ShowCrystalAlert(string.Empty,
                                                                      string.Format("绑定手机，奖励你{0}水晶。", rewardCrystal),
                                                                      rewardCrystal, true, null, "确定");
                        }
                        CheckIDCardNumber();
                    }
                    else
                    {
                        LevelManager.GotoStartMenu();
                    }
                }
            }
        }
        else
        {
            if (panel_user.activeSelf)
            {
                panel_user.SetData(user);
            }
            else
            {
                panel_user.userArray = user;
                panel_user.Show();
            }
            // The phone panel is closed so the selection list is the only step showing.
            if (panel_phone.activeSelf)
            {
                panel_phone.Close();
            }
        }

    }

    private void OnLoginError(string title, string msg)
    {
        // Logout and the data clear happen before the alert, so the failed login leaves no session
        // behind.
        GameArchive.Logout();
        GameData.Clear();
        PublicUIManager.instance.CloseLoading();
        // The alert's callback decides where the player returns. None, Authorize and Share go to
        // the start menu, AudoLogin goes to BackToAiShangXue, and every other action goes back to
        // the event.
        switch (GameData.vellaniaAction)
        {
            case Vellania.VellaniaAction.None:
            case Vellania.VellaniaAction.Authorize:
            case Vellania.VellaniaAction.Share:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.GotoStartMenu);
                break;
            case Vellania.VellaniaAction.AudoLogin:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.BackToAiShangXue, null, "返回《爱上学》");
                break;
            default:
                PublicUIManager.instance.ShowAlert(title, msg, true, false, LevelManager.BackToNewYearEvent, null, "返回闯年关");
                break;
        }
    }

    private void RequestUpdateUser(User user)
    {
        PublicUIManager.instance.ShowLoading();
        if (null == action_updateUser)
        {
            action_updateUser = new ActionUpdateUser();
            // Errors, forced upgrades and lost logins are handled by the shared UI manager, not
            // here; only success comes back to OnUpdateUser.
            action_updateUser.onError = PublicUIManager.instance.OnActionError;
            action_updateUser.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_updateUser.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_updateUser.onReceive = OnUpdateUser;
        }
        action_updateUser.SetParameter(user);
        action_updateUser.Run();
    }

    private void OnUpdateUser(RewardInfo info)
    {
        PublicUIManager.instance.CloseLoading();

        // Each positive reward field is added to the total and given its own line. For example,
        // avatar 5 and phone 10 give a total of 15 and two lines.
        int reward = 0;

        //奖励水晶
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (info.avatar > 0)
        {
            reward += info.avatar;
            builder.AppendLine(string.Format("设置头像，奖励你{0}水晶。", info.avatar));
        }
        if (info.nickname > 0)
        {
            reward += info.nickname;
            builder.AppendLine(string.Format("完善昵称，奖励你{0}水晶。", info.nickname));
        }
        if (info.school > 0)
        {
            reward += info.school;
            builder.AppendLine(string.Format("完善学校信息，奖励你{0}水晶。", info.school));
        }
        if (info.className > 0)
        {
            reward += info.className;
            builder.AppendLine(string.Format("完善班级信息，奖励你{0}水晶。", info.className));
        }
        if (info.email > 0)
        {
            reward += info.email;
            builder.AppendLine(string.Format("完善邮箱信息，奖励你{0}水晶。", info.email));
        }
        if (info.phone > 0)
        {
            reward += info.phone;
            builder.AppendLine(string.Format("完善手机信息，奖励你{0}水晶。", info.phone));
        }
        
        if (info.credential > 0)
        {
            reward += info.credential;
            builder.AppendLine(string.Format("完善实名认证，奖励你{0}水晶。", info.credential));
        }
        if (reward > 0)
        {
            // Crystals are credited locally only when the total is positive, and the game user is
            // saved only then.
            GameArchive.GetGameUser().crystal += reward;
            GameArchive.SaveGameUser();
        }

        GameArchive.SaveUser();
        // Only the full sign-up flow ends on the success panel with the saved avatar, nickname,
        // sex and age. The phone-only or credential-only flows return to the start menu.
        if (!isOnlyPhoneVerifies && !isOnlyCredentialVerifies)
        {
            HideAllPanel();
            User localUser = GameArchive.GetUser();
            panel_success.SetInfo(localUser.avatar, localUser.nickname, localUser.sex, localUser.age);
            panel_success.Show();
        }
        else
        {
            if (reward > 0)
            {
                string rewardText = builder.ToString();
                // Substring drops the text's final character, left by the last AppendLine.
                PublicUIManager.instance.ShowCrystalAlert(string.Empty,
                    rewardText.Substring(0, rewardText.Length - 1), reward, true, LevelManager.GotoStartMenu, "确定");
            }
            else
            {
                LevelManager.GotoStartMenu();
            }
        }
    }
    #endregion

    public void CheckIDCardNumber()
    {
        // An identity-verified user goes straight to the start menu. Otherwise the identity panel
        // opens and any open phone panel is closed.
        if (GameArchive.GetUser().IsCredentialVerified)
        {
            LevelManager.GotoStartMenu();
        }
        else
        {
            panel_credential.Show();
            if (panel_phone.activeSelf)
            {
                panel_phone.Close();
            }
        }
    }

    private void OnClickEscape()
    {
        // Escape leaves through the app's exit call, not back navigation, since registration has
        // no previous page here.
        PublicUIManager.instance.CallExit();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the registering flag and detaches both actions' callbacks, so late replies do not
        // reach this destroyed scene.
        LevelManager.isRegistering = false;
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
        if (null != action_login)
        {
            action_login.RemoveAllAction();
        }
        if (null != action_updateUser)
        {
            action_updateUser.RemoveAllAction();
        }
    }
}
