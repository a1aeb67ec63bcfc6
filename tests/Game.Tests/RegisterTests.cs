/*
 * Walks the Register scene's panels: sign-up step by step, binding a phone by captcha, picking one
 * of several linked accounts and the real-name form. Open saves the given user, runs the caller's
 * move to enter the scene and gives it 0.1 units, so each test starts on Register with that user
 * in GameArchive. Tests set the server replies they need after Open, drive the panels through
 * clicks and typing, and then read the sent fields and the user saved afterwards. Several flows
 * end by reaching StartMenu, which shows the panel chain ran to its end.
 */
using System;
using Model;
using UnityEngine;
using Xunit;

/// <summary>
/// The Register scene as the start program's scene table builds it: sign up (sex, age, nickname
/// and photo, success), phone binding, choosing among linked accounts, the real-name check.
/// </summary>
public class RegisterTests
{
    /// <summary>
    /// A bare success reply, for calls whose payload is not read.
    /// </summary>
    const string Ok = "{\"ret\":0,\"msg\":\"\"}";

    static UIRegisterManager Scene
    {
        // Looked up on each access, so it finds the manager of the scene loaded at that moment.
        get { return UnityEngine.Object.FindObjectOfType<UIRegisterManager>(); }
    }

    /// <summary>The player saved locally, then the scene opened by the given move.</summary>
    static GameRun Open(User user, Action move)
    {
        var run = new GameRun();
        GameArchive.SetFirstInstal(false);
        // The user is saved before the move, so the scene reads it as it builds.
        GameArchive.SaveUser(user);
        move();
        // The predicate is never true; this only runs the game 0.1 units so the scene is built.
        run.RunUntil(() => false, 0.1f);
        Assert.Equal("Register", run.Scene);
        return run;
    }

    [Fact]
    public void SignUpSendsSexAgeNicknameAndPhotoThenShowsTheResult()
    {
        // Age 0 is saved so the sign-up starts at the sex choice; the user already has a phone and
        // a QQ sign-in.
        using (var run = Open(new User { id = "10002", nickname = "QQ新同学", age = 0, openQQ = "qq-7", phoneNumber = "13912345678" }, LevelManager.GotoRegister))
        {
            run.server.SetReply("/User/UploadAvatar", "{\"ret\":0,\"msg\":\"\",\"avatarUrl\":\"http://127.0.0.1/a.jpg\",\"AvatarReward\":5}");
            run.server.SetReply("/User/UpdateUser", "{\"ret\":0,\"msg\":\"\",\"NickNameReward\":3,\"AvatarReward\":0}");
            Assert.True(run.Click("男孩"));
            Assert.True(run.Click("下一步"));
            Assert.True(run.Click("6岁"));
            Assert.True(run.Click("下一步"));
            // The chosen age is echoed back on the next step.
            Assert.Contains("我6岁啦！", run.Screen);

            // The photo is uploaded as soon as it is picked.
            com.unity3d.player.UnityPlayerActivity.photo = new byte[] { 0xFF, 0xD8, 1, 2, 3 };
            Assert.True(run.Click("相册"));
            Assert.True(run.RunUntil(() => GameArchive.GetUser().avatarUrl == "http://127.0.0.1/a.jpg"));
            // The upload sends the picked bytes in Base64 under avatar.
            Assert.Equal(Convert.ToBase64String(com.unity3d.player.UnityPlayerActivity.photo), run.server.RequestsTo("/User/UploadAvatar")[0]["avatar"]);

            // Typed with a space at each end, so the request below checks the nickname is trimmed.
            Assert.True(run.Type(Scene.panel_name.inp_nickname, " 小新 "));
            Assert.True(run.Click("下一步"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("开始游戏")));
            var sent = run.server.RequestsTo("/User/UpdateUser")[0];
            Assert.Equal("10002", sent.Headers["Auth_Account"]);
            Assert.Equal("小新", sent["nickName"]);
            Assert.Equal("6", sent["age"]);
            // The sex picked in the first step is sent as 1.
            Assert.Equal("1", sent["sex"]);
            Assert.Equal("http://127.0.0.1/a.jpg", sent["avatarUrl"]);
            Assert.Contains("昵称：小新\n年龄：6岁\n性别：男", run.Screen);
            // 5 for the photo, 3 for the nickname.
            Assert.Contains("x8", run.Screen);

            Assert.True(run.Click("开始游戏"));
            // Starting the game after the result goes to the main menu.
            Assert.True(run.RunUntilScene("StartMenu"));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void PhoneCaptchaThenBindLogsInTheAccountOfThatPhone()
    {
        // A QQ sign-in that has no account yet: the login sends it to bind a phone.
        using (var run = Open(new User { nickname = "新同学", openQQ = "qq-7", qqNickname = "新同学" }, () => LevelManager.GotoPhoneVerifies(true)))
        {
            run.server.SetReply("/User/GetCaptcha", Ok);
            // BindPhone answers with account 10003 and a 10-crystal reward; the game switches to
            // that account.
            run.server.SetReply("/User/BindPhone", "{\"ret\":0,\"msg\":\"\",\"PhoneReward\":10,\"UserMsg\":[{\"id\":\"10003\",\"nickName\":\"新同学\",\"age\":6,\"phoneNumber\":\"13912345678\",\"crystal\":10}]}");
            UIPanelPhoneVerifies phone = Scene.panel_phone;
            Assert.True(run.Type(phone.inp_phone, "13912345678"));
            Assert.True(run.Click("获取验证码"));
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/User/GetCaptcha").Count > 0));
            Assert.Equal("13912345678", run.server.RequestsTo("/User/GetCaptcha")[0]["phoneNumber"]);
            // After the captcha request, a countdown text appears before another can be asked for.
            Assert.True(run.RunUntil(() => run.Screen.Contains("秒后可重新获取")));

            Assert.True(run.Type(phone.inp_captcha, "123456"));
            Assert.True(run.Click("提交"));
            // The bind has finished once the saved user id turns to 10003, the id from the reply.
            Assert.True(run.RunUntil(() => GameArchive.GetUserId() == "10003"));
            var sent = run.server.RequestsTo("/User/BindPhone")[0];
            Assert.Equal("123456", sent["captcha"]);
            // The QQ sign-in goes along with the bind, so the phone's account receives it.
            Assert.Equal("qq-7", sent["openQQ"]);
            // The reward, then the real-name form, as the account has no verified document.
            Assert.Contains("绑定手机，奖励你10水晶。", run.Screen);
            Assert.True(Scene.panel_credential.activeSelf);
            Assert.False(phone.activeSelf);
        }
    }

    [Fact]
    public void ChoosingALinkedAccountLogsInWithIt()
    {
        var accounts = new[] { new User { id = "10001", nickname = "小明", age = 5 }, new User { id = "10002", nickname = "小红", age = 6 } };
        using (var run = Open(new User { nickname = "QQ小明", openQQ = "qq-7" }, () => LevelManager.GotoSelectUser(accounts)))
        {
            // Login answers as the chosen account, 10002.
            run.server.SetReply("/User/Login", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[{\"id\":\"10002\",\"nickName\":\"小红\",\"age\":6,\"openQQ\":\"qq-7\"}]}");
            Assert.Contains("小明", run.Screen);
            Assert.True(run.Click("小红"));
            // A choice is made first and sent only when the login button is clicked.
            Assert.True(run.Click("登录"));

            Assert.True(run.RunUntilScene("StartMenu"));
            var sent = run.server.RequestsTo("/User/Login")[0];
            Assert.Equal("10002", sent["id"]);
            // The chosen account takes the QQ sign-in it lacked.
            Assert.Equal("qq-7", sent["openQQ"]);
            Assert.Equal("10002", GameArchive.GetUserId());
        }
    }

    [Fact]
    public void RealNameCheckRejectsABadIdNumberAndSendsAValidOne()
    {
        using (var run = Open(new User { id = "10001", nickname = "小明", age = 5, phoneNumber = "13912345678" }, LevelManager.GotoCredentialVerifies))
        {
            // Only one UpdateUser is expected, so the rejected number must never reach the server.
            run.server.SetReply("/User/UpdateUser", "{\"ret\":0,\"msg\":\"\",\"CredentialReward\":10}");
            UIPanelCredentialVerifies form = Scene.panel_credential;
            Assert.True(run.Type(form.inp_name, "王小明"));
            // The first document type after the blank option: the ID card.
            form.drop_type.value = 1;
            // A 13-character number is refused with an alert, which has to be dismissed before
            // trying again.
            Assert.True(run.Type(form.inp_number, "1101051949123"));
            Assert.True(run.Click("提交"));
            Assert.Contains("请输入正确的身份证号码", run.Screen);
            Assert.True(run.Click("确定"));

            // An 18-character number ending in X is accepted.
            Assert.True(run.Type(form.inp_number, "11010519491231002X"));
            Assert.True(run.Click("提交"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("完善实名认证，奖励你10水晶。")));
            var sent = run.server.RequestsTo("/User/UpdateUser");
            Assert.Single(sent);
            Assert.Equal("王小明", sent[0]["realName"]);
            // Dropdown index 1 is expected to be sent as credentialType 0.
            Assert.Equal("0", sent[0]["credentialType"]);
            Assert.Equal("11010519491231002X", sent[0]["credentialNumber"]);
            // The saved user counts as verified once the reply is handled.
            Assert.True(GameArchive.GetUser().IsCredentialVerified);

            Assert.True(run.Click("确定"));
            // Dismissing the reward alert leads on to the main menu.
            Assert.True(run.RunUntilScene("StartMenu"));
        }
    }

    [Fact]
    public void UnregisteredPlayerWithAVerifiedPhoneLogsInWithItAfterTheNickname()
    {
        // Mended: no panel and no request followed the nickname.
        using (var run = Open(new User { nickname = "新同学", age = 0, openQQ = "qq-7", phoneNumber = "13912345678" }, LevelManager.GotoRegister))
        {
            // Login answers with account 10004.
            run.server.SetReply("/User/Login", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[{\"id\":\"10004\",\"nickName\":\"新同学\",\"age\":7}]}");
            Assert.True(run.Click("下一步"));
            Assert.True(run.Click("7岁"));
            Assert.True(run.Click("下一步"));
            // Four clicks pass the sex step, pick age 7 and pass the nickname step; with a phone
            // already known, the last step sends Login.
            Assert.True(run.Click("下一步"));

            Assert.True(run.RunUntilScene("StartMenu"));
            var sent = run.server.RequestsTo("/User/Login")[0];
            Assert.Equal("13912345678", sent["phoneNumber"]);
            // The age picked during sign-up travels with the login, together with the phone and
            // the QQ sign-in.
            Assert.Equal("7", sent["age"]);
            Assert.Equal("qq-7", sent["openQQ"]);
        }
    }

    [Fact]
    public void AChosenAccountWithoutAnAgeTakesTheLocalAgeAndSexBeforeThePhoneChange()
    {
        // The only linked account has age 0, so it lacks an age of its own.
        var accounts = new[] { new User { id = "10002", nickname = "小红", age = 0 } };
        // The local sign-in carries age 7 and sex 1, the values the chosen account should inherit.
        using (var run = Open(new User { nickname = "QQ小明", openQQ = "qq-7", age = 7, sex = 1 }, () => LevelManager.GotoSelectUser(accounts)))
        {
            Assert.True(run.Click("小红"));
            // Choosing to change the phone saves the chosen account first, taking the local age 7
            // and sex 1 because its own age is 0.
            Assert.True(run.Click("更换手机号"));

            Assert.True(Scene.panel_phone.activeSelf);
            User saved = GameArchive.GetUser();
            // Compared as one array so that id, age and sex are checked together.
            Assert.Equal(new object[] { "10002", 7, 1 }, new object[] { saved.id, saved.age, saved.sex });
        }
    }
}
