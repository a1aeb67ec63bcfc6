/*
 * Edits the player's profile and manages the third-party accounts linked to it. Show copies the
 * user's id, age and sex into a fresh editUser and fills any empty inputs from the user. The form
 * then changes editUser. On save, CheckChange turns editUser into a diff: unchanged strings become
 * null and unchanged age or sex become -1, and RequestUpdateUser sends that diff. OnUpdateUser
 * copies the accepted values back into user and saves it locally. Avatar uploads and account
 * unlinking each go through one action object that is reused, and both set isEdit so that Close
 * reports the change through onUpdateUser.
 */
using Vellania;
using Model;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 编辑玩家资料面板
/// </summary>
public class UIPanelEditPlayerInfo : UIPanelAccountBindBase
{
    /// <summary>
    /// 编辑用户类
    /// </summary>
    public User editUser;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button btn_close;
    /// <summary>
    /// 头像信息管理类
    /// </summary>
    public TakePhotoManager takePhotoManager;
    /// <summary>
    /// 昵称输入框
    /// </summary>
    public InputField inp_nickname;
    /// <summary>
    /// 积分文本
    /// </summary>
    public Text txt_point;
    /// <summary>
    /// 解救动物文本
    /// </summary>
    public Text txt_animal;
    /// <summary>
    /// 年龄输入框
    /// </summary>
    public InputField inp_editAge;
    /// <summary>
    /// 学校输入框
    /// </summary>
    public InputField inp_school;
    /// <summary>
    /// 班级输入框
    /// </summary>
    public InputField inp_class;
    /// <summary>
    /// 性别选择下拉
    /// </summary>
    public Dropdown sel_sex;
    /// <summary>
    /// 手机号码文本
    /// </summary>
    public Text txt_editPhone;
    /// <summary>
    /// 平台账号文本
    /// </summary>
    public Text txt_editVellania;
    /// <summary>
    /// 微信文本
    /// </summary>
    public Text txt_editWechat;
    /// <summary>
    /// QQ文本
    /// </summary>
    public Text txt_editQQ;
    /// <summary>
    /// 保存按钮
    /// </summary>
    public Button btn_save;
    /// <summary>
    /// 图片byte数据
    /// </summary>
    byte[] photoData;
    /// <summary>
    /// 加载图片对象
    /// </summary>
    Texture2D loadPhoto;
    /// <summary>
    /// 更新玩家数据委托
    /// </summary>
    public Action<User, bool> onUpdateUser;

    /// <summary>
    /// 更新头像动作
    /// </summary>
    ActionUploadAvatar action_uploadAvatar;
    /// <summary>
    /// 解除绑定动作
    /// </summary>
    ActionAccountUnbind action_accountUnbind;



    protected override void Start()
    {
        base.Start();
        // isEdit records whether a change was already stored on the server outside the save flow
        // (avatar or unlink). It starts false and is cleared after Close reports it.
        isEdit = false;
        // A new photo goes straight to OnUpdatePhoto, which uploads it right away instead of
        // waiting for Save.
        takePhotoManager.onTakePhoto = OnUpdatePhoto;
        // Points and rescued-animal counts come from the game archive and are written only here,
        // so a later Show does not refresh them.
        txt_point.text = string.Format("积 分：{0}", GameArchive.GetGameUser().point);
        txt_animal.text = string.Format("解救动物：{0}", GameArchive.GetGameUser().saveAnimalCount);
        btn_save.onClick.AddListener(OnClickSave);
        // Sex changes go straight into editUser. Age is parsed and clamped only when editing of
        // the age field ends.
        sel_sex.onValueChanged.AddListener(OnChangedSex);
        inp_editAge.onEndEdit.AddListener(OnChangedAge);
    }

    public override void Show(User user)
    {
        base.Show(user);

        // A new User on every Show keeps values from an earlier diff (nulls or -1) from carrying
        // over.
        editUser = new User();

        // Inputs are filled only when they are empty, so unsaved text typed during an earlier
        // opening stays in the fields.
        if (string.IsNullOrEmpty(inp_nickname.text.Trim()))
        {
            inp_nickname.text = user.nickname;
        }
        if (string.IsNullOrEmpty(inp_school.text.Trim()))
        {
            inp_school.text = user.school;
        }
        if (string.IsNullOrEmpty(inp_class.text.Trim()))
        {
            inp_class.text = user.className;
        }

        // If setting the dropdown fires OnChangedSex, the assignment a few lines below still
        // leaves editUser.sex equal to user.sex.
        sel_sex.value = user.sex;
        editUser.age = user.age;

        editUser.id = user.id;
        editUser.sex = user.sex;

        inp_editAge.text = user.age.ToString();

        txt_editPhone.text = string.Format("手机号码：{0}", user.phoneNumber);

        takePhotoManager.rimg_photo.texture = user.avatar;
    }

    /// <summary>
    /// 设置账号信息
    /// </summary>
    protected override void SetAccount()
    {
        // Counts how many of the three services are linked. This decides whether a linked account
        // may be unlinked.
        int count = 0;

        if (user.IsBindVellania())
            count++;
        if (user.IsBindQQ())
            count++;
        if (user.IsBindWeChat())
            count++;

        // The WeChat button is offered only when the WeChat client check passes.
        bool isWeChatValid = ShareSDKManager.ssdk.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat);

        txt_editVellania.text = string.Format("学伴通：{0}", user.vellaniaNickname);
        txt_editQQ.text = string.Format("Q  Q：{0}", user.qqNickname);
        txt_editWechat.text = string.Format("微信：{0}", user.wechatNickname);

        //如果绑定账户多于1个，则对应按钮变为解除绑定
        if (count > 1)
        {
            // With two or more links, every button shows and reads as unlink or bind as needed,
            // WeChat still depending on a valid client. For example, with QQ and WeChat linked,
            // both read as unlink and Vellania reads as bind.
            ShowOpenButton(true, user.IsBindVellania(), btn_vellania, txt_editVellania);
            ShowOpenButton(isWeChatValid, user.IsBindWeChat(), btn_wechat, txt_editWechat);
            ShowOpenButton(true, user.IsBindQQ(), btn_qq, txt_editQQ);
        }
        else
        {
            // With at most one link, only unlinked services show a bind button, so the last linked
            // account cannot be removed here.
            ShowOpenButton(!user.IsBindVellania(), user.IsBindVellania(), btn_vellania, txt_editVellania);
            ShowOpenButton(!user.IsBindWeChat() && isWeChatValid, user.IsBindWeChat(), btn_wechat, txt_editWechat);
            ShowOpenButton(!user.IsBindQQ(), user.IsBindQQ(), btn_qq, txt_editQQ);
        }

        // The Vellania button is always hidden once Vellania is linked, even when the rule above
        // would allow unlinking.
        if (btn_vellania.gameObject.activeSelf && user.IsBindVellania())
        {
            btn_vellania.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 打开或关闭绑定或者解除绑定按钮
    /// </summary>
    /// <param name="active">是否活跃</param>
    /// <param name="isBinding">绑定或解除绑定</param>
    /// <param name="btn">指定按钮</param>
    /// <param name="txt">指定文本</param>
    private void ShowOpenButton(bool active, bool isBinding, Button btn, Text txt)
    {
        //计算水平和垂直位置以及相关偏移量
        float height = txt.rectTransform.sizeDelta.y;
        // Height and y are kept and only the width and x change. The label narrows by 150 and
        // moves 55 left to make room for a shown button, or narrows by only 40 at x 0 when the
        // button is hidden.
        float y = txt.rectTransform.anchoredPosition.y;

        if (active)
        {
            txt.rectTransform.sizeDelta = new Vector2(-150f, height);
            txt.rectTransform.anchoredPosition = new Vector2(-55f, y);
            // The caption is set only when the button is shown.
            btn.text = isBinding ? "解除绑定" : "绑定";
        }
        else
        {
            txt.rectTransform.sizeDelta = new Vector2(-40f, height);
            txt.rectTransform.anchoredPosition = new Vector2(0f, y);
        }
        btn.gameObject.SetActive(active);
    }

    /// <summary>
    /// 更新头像图片和数据
    /// </summary>
    /// <param name="tex">图片</param>
    /// <param name="data">图片字节</param>
    public void OnUpdatePhoto(Texture2D tex, byte[] data)
    {
        // The texture is kept so that OnActionUpdateAvatar can assign it to the user once the
        // server accepts the upload.
        photoData = data;
        loadPhoto = tex;

        RequestUploadAvatar(photoData);
    }

    /// <summary>
    /// 年龄改变
    /// </summary>
    /// <param name="age"></param>
    private void OnChangedAge(string age)
    {
        int value;
        // Text that does not parse puts back the last accepted age. For example, typing "abc" when
        // the age was 8 shows 8 again.
        if (int.TryParse(age, out value))
        {
            SetEditAge(value);
        }
        else
        {
            SetEditAge(editUser.age);
        }
    }

    /// <summary>
    /// 设置编辑的年龄
    /// </summary>
    /// <param name="age">年龄</param>
    private void SetEditAge(int age)
    {
        // The age is clamped to 1..100 and written back to the field, so 150 shows as 100 and 0
        // shows as 1.
        age = Mathf.Clamp(age, 1, 100);
        editUser.age = age;
        inp_editAge.text = age.ToString();
    }

    /// <summary>
    /// 设置提示信息
    /// </summary>
    /// <param name="msg">提示信息</param>
    private void SetAlert(string msg)
    {
        PublicUIManager.instance.ShowAlert(string.Empty, msg, true);
    }

    /// <summary>
    /// 检查信息改变
    /// </summary>
    /// <returns>通过与否</returns>
    private bool CheckChange()
    {
        // Builds the diff in editUser and returns true when at least one field differs from user.
        bool isChange = false;

        string nickname = inp_nickname.text.Trim();
        if (string.IsNullOrEmpty(nickname))
        {
            // An empty nickname stops the save with an alert. School and class are allowed to be
            // empty.
            SetAlert("昵称不能为空");
            return false;
        }
        if (!nickname.Equals(user.nickname))
        {
            editUser.nickname = nickname;
            isChange = true;
        }
        else
        {
            editUser.nickname = null;
        }

        string school = inp_school.text.Trim();
        if (!school.Equals(user.school))
        {
            editUser.school = school;
            isChange = true;
        }
        else
        {
            editUser.school = null;
        }

        string className = inp_class.text.Trim();
        if (!className.Equals(user.className))
        {
            editUser.className = className;
            isChange = true;
        }
        else
        {
            editUser.className = null;
        }

        if (editUser.age != user.age)
        {
            isChange = true;
        }
        else
        {
            // -1 marks the age as unchanged. Because this overwrites the edited value,
            // OnUpdateUser later reads the age from the input field instead.
            editUser.age = -1;
        }

        if (editUser.sex != user.sex)
        {
            isChange = true;
        }
        else
        {
            editUser.sex = -1;
        }

        return isChange;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public override void Close()
    {
        base.Close();

        //界面关闭时发起更新玩家数据
        if (onUpdateUser != null)
        {
            // The listener gets the user and whether server-side edits happened. isEdit is cleared
            // only when a listener is set.
            onUpdateUser(user, isEdit);
            isEdit = false;
        }
    }

    protected override void OnUpdateUser()
    {
        // Runs after the update request succeeds. Only string fields that were sent, meaning
        // non-null, are copied back.
        PublicUIManager.instance.CloseLoading();

        if (editUser.nickname != null)
        {
            user.nickname = editUser.nickname;
        }
        if (editUser.school != null)
        {
            user.school = editUser.school;
        }
        if (editUser.className != null)
        {
            user.className = editUser.className;
        }

        // Reads the field because CheckChange may have left editUser.age at -1. The field holds
        // the number last written by Show or SetEditAge.
        editUser.age = int.Parse(inp_editAge.text);
        if (editUser.age > 0 && editUser.age != user.age)
        {
            user.age = editUser.age;
        }

        // The dropdown is read for the same reason, since editUser.sex may be -1 after
        // CheckChange.
        editUser.sex = sel_sex.value;
        if (editUser.sex >= 0 && editUser.sex != user.sex)
        {
            user.sex = editUser.sex;
        }

        // Saves locally first. Close then reports through onUpdateUser.
        GameArchive.SaveUser(user);
        Close();
    }

    private void RequestUploadAvatar(byte[] data)
    {
        //显示逻辑转圈
        PublicUIManager.instance.ShowLoading();

        // The upload action is created and wired once. SetParameter supplies the new image bytes
        // before each Run.
        if (action_uploadAvatar == null)
        {
            action_uploadAvatar = new ActionUploadAvatar();
            action_uploadAvatar.onError = PublicUIManager.instance.OnActionError;
            action_uploadAvatar.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_uploadAvatar.onNotLogin = PublicUIManager.instance.OnNotLogin;

            action_uploadAvatar.onReceive = OnActionUpdateAvatar;
        }

        action_uploadAvatar.SetParameter(data);
        action_uploadAvatar.Run();
    }

    private void OnActionUpdateAvatar(string photoUrl, int avatarReward)
    {
        PublicUIManager.instance.CloseLoading();

        // The avatar is already stored on the server, so isEdit makes Close report it even if Save
        // sends nothing.
        isEdit = true;
        editUser.avatarUrl = photoUrl;
        user.avatarUrl = photoUrl;
        user.avatar = loadPhoto;
        GameArchive.SaveUser(user);

        // A positive reward is added to the game user's crystals, saved, and announced in an
        // alert.
        if (avatarReward > 0)
        {
            GameArchive.GetGameUser().crystal += avatarReward;
            GameArchive.SaveGameUser(null);

            PublicUIManager.instance.ShowAlert(string.Empty, string.Format("设置头像，奖励你{0}水晶。", avatarReward), true);
        }
    }

    /// <summary>
    /// 减少年龄
    /// </summary>
    private void OnClickMinus()
    {
        // Goes through SetEditAge, so an age of 1 minus 1 stays at 1.
        SetEditAge(editUser.age - 1);
    }

    /// <summary>
    /// 增加年龄
    /// </summary>
    private void OnClickPlus()
    {
        SetEditAge(editUser.age + 1);
    }

    /// <summary>
    /// 性别改变
    /// </summary>
    /// <param name="sex"></param>
    private void OnChangedSex(int sex)
    {
        editUser.sex = sex;

        Debug.Log("OnChangedSex:" + editUser.sex);
    }

    /// <summary>
    /// 点击保存按钮，保存玩家个人信息
    /// </summary>
    private void OnClickSave()
    {
        // An update request goes out only when CheckChange finds a difference.
        if (CheckChange())
        {
            RequestUpdateUser(editUser);
        }
        else if (!string.IsNullOrEmpty(inp_nickname.text.Trim()))
        {
            // With no changes there is no request; the panel just closes. An empty nickname keeps
            // it open under its alert.
            Close();
        }
    }

    protected override void OnClickVellania()
    {
        // Does nothing while user is null.
        if (user == null) return;

        //开始绑定或解除绑定
        if (user.IsBindVellania())
        {
            // Unlinking asks for confirmation first, while binding starts at once.
            PublicUIManager.instance.ShowAlert("解除绑定", "确定要解除学伴平台的绑定吗？", true, true, UnbindVellania);
        }
        else
        {
            BindVellania();
        }
    }

    protected override void OnClickWeChat()
    {
        if (user == null) return;

        //开始绑定或解除绑定
        if (user.IsBindWeChat())
        {
            PublicUIManager.instance.ShowAlert("解除绑定", "确定要解除微信的绑定吗？", true, true, UnbindWeChat);
        }
        else
        {
            BindWeChat();
        }
    }

    protected override void OnClickQQ()
    {
        if (user == null) return;

        //开始绑定或解除绑定
        if (user.IsBindQQ())
        {
            PublicUIManager.instance.ShowAlert("解除绑定", "确定要解除QQ的绑定吗？", true, true, UnbindQQ);
        }
        else
        {
            BindQQ();
        }
    }

    /// <summary>
    /// 平台账号解除绑定的响应方法
    /// </summary>
    private void UnbindVellania()
    {
        // Removes the local platform authorization before the server request to drop the link.
        VellaniaApi.CancelAuthorize();
        RequestAccountUnbind(user.openVELLANIA, BindType.Vellania);
    }

    /// <summary>
    /// 微信解除绑定的响应方法
    /// </summary>
    private void UnbindWeChat()
    {
        ShareSDKManager.ssdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.WeChat);
        RequestAccountUnbind(user.openWeChat, BindType.WeChat);
    }

    /// <summary>
    /// QQ解除绑定的响应方法
    /// </summary>
    private void UnbindQQ()
    {
        // For QQ, the authorization is cancelled for both the QZone and QQ platform types.
        ShareSDKManager.ssdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.QZone);
        ShareSDKManager.ssdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.QQ);
        RequestAccountUnbind(user.openQQ, BindType.QQ);
    }

    /// <summary>
    /// 发起解除绑定的请求
    /// </summary>
    /// <param name="openId">用户open Id</param>
    /// <param name="type">绑定类型</param>
    private void RequestAccountUnbind(string openId, BindType type)
    {
        //发起解除绑定请求
        PublicUIManager.instance.ShowLoading();

        if (action_accountUnbind == null)
        {
            action_accountUnbind = new ActionAccountUnbind();
            action_accountUnbind.onError = PublicUIManager.instance.OnActionError;
            action_accountUnbind.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_accountUnbind.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_accountUnbind.onReceive = OnActionAccountUnbind;
        }

        // SetParameter runs before every Run because one action object serves all three account
        // types.
        action_accountUnbind.SetParameter(openId, type);
        action_accountUnbind.Run();
    }

    /// <summary>
    /// 解除绑定请求的响应方法
    /// </summary>
    private void OnActionAccountUnbind()
    {
        //清除该用户的账户绑定信息
        PublicUIManager.instance.CloseLoading();

        // The action's type tells which link was removed, so only that service's open id and
        // nickname are cleared.
        switch (action_accountUnbind.type)
        {
            case BindType.Vellania:
                user.openVELLANIA = string.Empty;
                user.vellaniaNickname = string.Empty;
                break;

            case BindType.QQ:
                user.openQQ = string.Empty;
                user.qqNickname = string.Empty;
                break;

            case BindType.WeChat:
                user.openWeChat = string.Empty;
                user.wechatNickname = string.Empty;
                break;
        }

        //更新用户面板账户绑定信息
        SetAccount();

        //界面关闭时发起更新玩家数据
        isEdit = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (action_uploadAvatar != null)
        {
            action_uploadAvatar.RemoveAllAction();
        }
        if (action_accountUnbind != null)
        {
            action_accountUnbind.RemoveAllAction();
        }
    }

}
