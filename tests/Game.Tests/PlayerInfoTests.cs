/*
 * Opens the PlayerInfo scene for player 10001, with a Me reply built for each test, and drives the
 * profile, the edit panel and the account-binding panel. Each test checks the requests sent and
 * what GameArchive holds afterwards. Open saves a base user, sets the Me reply, runs the caller's
 * move to change scene and then gives the run 0.1 units so the scene is built before its assert.
 * Because the move runs after the base user is saved, a move can replace that user or set platform
 * profiles before the scene reads them. Several tests end by asserting that EngineHost.Exceptions
 * is empty, so a throwing handler fails the test even when the screen looks right.
 */
using System;
using System.Collections;
using Model;
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

/// <summary>
/// The PlayerInfo scene as the start program's scene table builds it: the profile, editing it,
/// linking and unlinking accounts.
/// </summary>
public class PlayerInfoTests
{
    /// <summary>
    /// A bare success reply, for calls whose payload the tests do not read.
    /// </summary>
    const string Ok = "{\"ret\":0,\"msg\":\"\"}";

    static UIPlayerInfoManager Scene
    {
        // Looked up on each access, so it returns the manager of whichever scene is loaded at that
        // moment.
        get { return UnityEngine.Object.FindObjectOfType<UIPlayerInfoManager>(); }
    }

    /// <summary>The player 10001 logged in, the server's record of it served, then the scene opened by the given move.</summary>
    static GameRun Open(string me, Action move)
    {
        var run = new GameRun();
        GameArchive.SetFirstInstal(false);
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5, phoneNumber = "13912345678" });
        // The caller's members are spliced after phoneNumber behind a comma, so me must hold at
        // least one JSON member; for example "nickName":"a" yields a UserMsg of id, phoneNumber
        // and nickName.
        run.server.SetReply("/User/Me", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":{\"id\":\"10001\",\"phoneNumber\":\"13912345678\"," + me + "}}");
        move();
        // The predicate is never true, so this only runs the game for 0.1 units, and its result is
        // ignored.
        run.RunUntil(() => false, 0.1f);
        // Fails the setup if the move did not land on PlayerInfo.
        Assert.Equal("PlayerInfo", run.Scene);
        return run;
    }

    [Fact]
    public void ProfileShowsThePlayerTheServerSends()
    {
        using (var run = Open("\"nickName\":\"小明明\",\"age\":6,\"sex\":0,\"school\":\"实验小学\",\"point\":120,\"levelName\":\"刚入门\",\"pkWinCount\":3,\"pkLoseCount\":1,\"qqNickname\":\"明Q\"", LevelManager.GotoUserInfo))
        {
            // The Me reply's nickname differs from the saved one, so seeing it proves the profile
            // was filled from the server.
            Assert.True(run.RunUntil(() => run.Screen.Contains("小明明")));
            Assert.Equal("10001", run.server.RequestsTo("/User/Me")[0].Headers["Auth_Account"]);
            Assert.Contains("称号：刚入门\n积 分：120", run.Screen);
            Assert.Contains("年 龄：6\n性 别：女\n学 校：实验小学", run.Screen);
            Assert.Contains("已 验 证", run.Screen);
            Assert.Contains("Q  Q：明Q", run.Screen);
            // Duel rates out of the four duels played.
            Assert.Contains("胜 利：<size=14>3/4</size>\n75.00 %", run.Screen);
            // The loss side is 1 of the 4 duels, 1/4 = 25.00 %, beside 3/4 = 75.00 %; both are
            // shown with two decimals and add up to 100.
            Assert.Contains("失 败：<size=14>1/4</size>\n25.00 %", run.Screen);
            // The server's values are also written back: the nickname into the saved User and the
            // win count into the GameUser.
            Assert.Equal("小明明", GameArchive.GetUser().nickname);
            Assert.Equal(3, GameArchive.GetGameUser().pkWinCount);
            Assert.True(Scene.panel_show.btn_edit.interactable);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void EditingPhotoNicknameAndAgeSendsTheChangesAndSavesTheUser()
    {
        using (var run = Open("\"nickName\":\"小明\",\"age\":5,\"sex\":1,\"school\":\"实验小学\"", LevelManager.GotoUserInfo))
        {
            // These replies are set after Open, once the scene exists, but before any edit sends
            // them.
            run.server.SetReply("/User/UploadAvatar", "{\"ret\":0,\"msg\":\"\",\"avatarUrl\":\"http://127.0.0.1/a.jpg\",\"AvatarReward\":0}");
            run.server.SetReply("/User/UpdateUser", "{\"ret\":0,\"msg\":\"\",\"NickNameReward\":0}");
            Assert.True(run.RunUntil(() => run.Screen.Contains("学 校：实验小学")));
            Assert.True(run.Click("编辑"));

            // The photo is uploaded as soon as it is picked.
            com.unity3d.player.UnityPlayerActivity.photo = new byte[] { 0xFF, 0xD8, 1, 2, 3 };
            Assert.True(run.Click("相册"));
            // Waits until the upload reply's avatarUrl reaches the saved User, because the
            // UpdateUser sent later must carry it.
            Assert.True(run.RunUntil(() => GameArchive.GetUser().avatarUrl == "http://127.0.0.1/a.jpg"));

            UIPanelEditPlayerInfo edit = Scene.panel_edit;
            // The nickname is typed with a space at each end; the asserts below expect it sent and
            // saved trimmed.
            Assert.True(run.Type(edit.inp_nickname, " 小新 "));
            Assert.True(run.Type(edit.inp_editAge, "8"));
            // The player leaves the age field.
            edit.inp_editAge.onEndEdit.Invoke(edit.inp_editAge.text);
            Assert.True(run.Click("保存"));

            Assert.True(run.RunUntil(() => run.Screen.Contains("年 龄：8")));
            var sent = run.server.RequestsTo("/User/UpdateUser");
            // A single UpdateUser carries the name, the age and the avatar together.
            Assert.Single(sent);
            Assert.Equal("10001", sent[0].Headers["Auth_Account"]);
            Assert.Equal("小新", sent[0]["nickName"]);
            Assert.Equal("8", sent[0]["age"]);
            Assert.Equal("http://127.0.0.1/a.jpg", sent[0]["avatarUrl"]);
            // Unchanged fields are left out.
            Assert.Null(sent[0]["school"]);
            Assert.Null(sent[0]["sex"]);
            Assert.Null(sent[0]["credentialType"]);
            Assert.Contains("小新", run.Screen);
            // The edit panel closes once the save succeeds.
            Assert.False(edit.activeSelf);
            User saved = GameArchive.GetUser();
            Assert.Equal("小新", saved.nickname);
            Assert.Equal(8, saved.age);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void BindingQQSendsTheAccountAndShowsItsNicknameOnItsButton()
    {
        using (var run = Open("\"nickName\":\"小明\"", () =>
        {
            // WeChat is installed and already linked; QQ is installed and signed in as 小明Q.
            ShareSDK.profiles[PlatformType.WeChat] = new Hashtable { { "userID", "wx-8" }, { "openid", "wx-8" }, { "nickname", "明微" } };
            ShareSDK.profiles[PlatformType.QQ] = new Hashtable { { "userID", "qq-7" }, { "nickname", "小明Q" }, { "gender", "男" }, { "figureurl_qq_2", "" } };
            // This save runs after Open's and replaces that user with one already linked to
            // WeChat, which is why the WeChat button shows a nickname at once.
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5, phoneNumber = "13912345678", openWeChat = "wx-8", wechatNickname = "明微", vellaniaNickname = "明家园" });
            // Opening at the BindAccount page lands directly on the linking panel.
            LevelManager.GotoUserInfo(LevelPage.BindAccount);
        }))
        {
            run.server.SetReply("/User/AccountBind", Ok);
            UIPanelAccountBind bind = Scene.panel_bind;
            // Mended: the linked buttons showed the partner account's nickname.
            Assert.Equal("明微", bind.btn_wechat.text);
            // The QQ button takes the QQ profile set above, with userID qq-7 and its nickname.
            Assert.True(run.Click("Q  Q"));

            // Waits both for the request and for the button to turn non-interactive, which happens
            // once the link is recorded.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/User/AccountBind").Count > 0 && !bind.btn_qq.interactable));
            var sent = run.server.RequestsTo("/User/AccountBind")[0];
            Assert.Equal("qq-7", sent["openId"]);
            Assert.Equal("小明Q", sent["nickName"]);
            // QQ is sent as type 1 here, the same code the unlink test expects.
            Assert.Equal("1", sent["type"]);
            Assert.Equal("小明Q", bind.btn_qq.text);
            Assert.Equal("qq-7", GameArchive.GetUser().openQQ);
            // The phone is verified: the player stays on the page.
            EngineHost.Run(1);
            Assert.Equal("PlayerInfo", run.Scene);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void UnbindingQQSendsTheUnbindAndClearsItsNickname()
    {
        // The Me reply links both QQ and the partner account, giving the two linked accounts the
        // unlink needs.
        using (var run = Open("\"nickName\":\"小明\",\"openQQ\":\"qq-7\",\"qqNickname\":\"小明Q\",\"openVELLANIA\":\"v-9\",\"vellaniaNickname\":\"明家园\"", LevelManager.GotoUserInfo))
        {
            run.server.SetReply("/User/AccountUnbind", Ok);
            Assert.True(run.RunUntil(() => run.Screen.Contains("Q  Q：小明Q")));
            Assert.True(run.Click("编辑"));
            // Two accounts are linked, so QQ may be unlinked (the partner account may not).
            Assert.True(run.Click("解除绑定"));
            // A confirmation naming the account comes before anything is sent.
            Assert.Contains("确定要解除QQ的绑定吗？", run.Screen);
            Assert.True(run.Click("确定"));

            // The editor's QQ button goes back to the unlinked label once the reply is handled.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/User/AccountUnbind").Count > 0 && Scene.panel_edit.btn_qq.text == "绑定"));
            var sent = run.server.RequestsTo("/User/AccountUnbind")[0];
            Assert.Equal("qq-7", sent["openId"]);
            Assert.Equal("1", sent["type"]);
            // The profile's QQ line is left with an empty value.
            Assert.Contains("Q  Q：\n", run.Screen);

            Assert.True(run.Click("关闭"));
            // After the editor closes, the old QQ nickname is gone from every text on screen.
            Assert.DoesNotContain("小明Q", run.Screen);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AnEmptyNicknameKeepsTheEditPageOpenWithItsOtherEdits()
    {
        using (var run = Open("\"nickName\":\"小明\",\"school\":\"实验小学\"", LevelManager.GotoUserInfo))
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("学 校：实验小学")));
            Assert.True(run.Click("编辑"));
            UIPanelEditPlayerInfo edit = Scene.panel_edit;
            // With the nickname cleared, saving stops at an alert, which the next click dismisses.
            Assert.True(run.Type(edit.inp_nickname, ""));
            Assert.True(run.Type(edit.inp_school, "阳光小学"));
            Assert.True(run.Click("保存"));
            Assert.True(run.Click("确定"));

            // The panel stays open and keeps the school just typed, so only the name needs fixing;
            // no UpdateUser is sent.
            Assert.True(edit.activeSelf);
            Assert.Equal("阳光小学", edit.inp_school.text);
            Assert.Empty(run.server.RequestsTo("/User/UpdateUser"));
        }
    }
}
