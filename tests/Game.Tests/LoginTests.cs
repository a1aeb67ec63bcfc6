/*
 * Exercises the start menu's login paths with no reply book loaded. Each test marks the run as not
 * a first install, loads StartMenu and lets the engine run briefly, then sets only the /User/Login
 * reply it needs. The guest, QQ and partner logins are started by tapping their buttons, with the
 * QQ profile or the partner bridge's answer placed in static fields before the tap. The tests
 * check the recorded request fields, whether GameArchive reports a login, the stored guest id and
 * the scene the reply leads to.
 */
using System.Collections;
using cn.sharesdk.unity3d;
using Model;
using UnityEngine;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// One complete user with age 5 whose openQQ equals the QQ profile's userID; with this reply
    /// the QQ login stays on StartMenu.
    /// </summary>
    const string OneUser = "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[{\"id\":\"10001\",\"nickName\":\"小明\",\"age\":5,\"openQQ\":\"qq-7\",\"crystal\":20}]}";

    static GameRun StartMenu()
    {
        var run = new GameRun();
        GameArchive.SetFirstInstal(false);
        run.Load("StartMenu");
        // A condition that is never true runs the engine for 0.1 seconds so the menu finishes
        // starting before any tap; the result is ignored.
        run.RunUntil(() => false, 0.1f);
        return run;
    }

    [Fact]
    public void GuestLogsInAndKeepsItsGuestId()
    {
        using (var run = StartMenu())
        {
            run.server.SetReply("/User/Login", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[{\"id\":\"20002\",\"nickName\":\"游客\",\"age\":1}]}");
            Assert.True(run.Click("游客登录"));
            // The guest warning first; confirming logs in.
            Assert.Contains("游客模式", run.Screen);
            Assert.True(run.Click("确定"));

            Assert.True(run.RunUntil(() => GameArchive.IsLogin()));
            var sent = run.server.RequestsTo("/User/Login")[0];
            // Login is a POST, and its fields are read by name.
            Assert.Equal("POST", sent.Method);
            Assert.Equal("游客", sent["nickName"]);
            // The id from the reply is stored as the guest id for later guest logins.
            Assert.Equal("20002", GameArchive.GetGuestId());
            Assert.True(run.RunUntil(() => !run.Screen.Contains("游客登录"), 1));
            Assert.Equal("StartMenu", run.Scene);
        }
    }

    /// <summary>
    /// Four replies are tried. One full user stays on StartMenu, and a user with age 0 goes to
    /// Register with no page. Two users go to Register asking for SelectUser, and no user at all
    /// goes to Register asking for Phone.
    /// </summary>
    [Theory]
    [InlineData(OneUser, "StartMenu", LevelPage.None)]
    [InlineData("{\"ret\":0,\"msg\":\"\",\"UserMsg\":[{\"id\":\"10001\",\"nickName\":\"小明\",\"age\":0}]}", "Register", LevelPage.None)]
    [InlineData("{\"ret\":0,\"msg\":\"\",\"UserMsg\":[{\"id\":\"10001\",\"age\":5},{\"id\":\"10002\",\"age\":6}]}", "Register", LevelPage.SelectUser)]
    [InlineData("{\"ret\":0,\"msg\":\"\",\"UserMsg\":[]}", "Register", LevelPage.Phone)]
    public void QQLoginGoesWhereTheReplySends(string reply, string scene, LevelPage page)
    {
        using (var run = StartMenu())
        {
            // The QQZone profile supplies the values the login request sends as openQQ and
            // qqNickname, which are checked below.
            ShareSDK.profiles[PlatformType.QQZone] = new Hashtable { { "userID", "qq-7" }, { "nickname", "QQ小明" }, { "gender", "男" }, { "figureurl_qq_2", "" } };
            run.server.SetReply("/User/Login", reply);
            Assert.True(run.Click("QQ登录"));

            // The wait ends in one of two ways: the login was sent and the scene changed, or the
            // user is logged in and the QQ button is gone. && binds tighter than ||, which splits
            // the two cases.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/User/Login").Count > 0 && run.Scene != "StartMenu" || GameArchive.IsLogin() && !run.Screen.Contains("QQ登录")));
            Assert.Equal("qq-7", run.server.RequestsTo("/User/Login")[0]["openQQ"]);
            Assert.Equal("QQ小明", run.server.RequestsTo("/User/Login")[0]["qqNickname"]);
            Assert.Equal(scene, run.Scene);
            // The page asked for: the register scene's own intent once that scene is in the table.
            Scene root = Object.FindObjectOfType<Scene>();
            Intent intent = root != null ? root.GetIntent() : LevelManager.TakeIntent();
            // A missing intent counts as LevelPage.None, matching the cases that ask for no page.
            Assert.Equal(page, intent == null ? LevelPage.None : intent.page);
        }
    }

    [Fact]
    public void PartnerAccountLoginThroughTheBridge()
    {
        using (var run = StartMenu())
        {
            // The partner app is installed and answers the authorize with its profile (isSSO).
            com.baby.aimoshu.VellaniaBridge.isSSO = 1;
            com.baby.aimoshu.VellaniaBridge.profile = new Hashtable { { "OpenId", "v-9" }, { "TrueName", "小红" }, { "Sex", "女" }, { "Age", 6 }, { "access_token", "t" }, { "token_type", "Bearer" } };
            run.server.SetReply("/User/Login", OneUser);
            Assert.True(run.Click("家园通行证登录"));

            Assert.True(run.RunUntil(() => GameArchive.IsLogin()));
            var sent = run.server.RequestsTo("/User/Login")[0];
            Assert.Equal("v-9", sent["openVELLANIA"]);
            Assert.Equal("小红", sent["nickName"]);
            // The partner profile's Sex 女 is sent as sex 0.
            Assert.Equal("0", sent["sex"]);
        }
    }

    [Fact]
    public void QQLoginWithoutTheAppIsCancelled()
    {
        using (var run = StartMenu())
        {
            Assert.True(run.Click("QQ登录"));
            // With no QQ profile set, the login ends in the cancel message within a second. No
            // request reaches the server and no loading text stays on screen.
            Assert.True(run.RunUntil(() => run.Screen.Contains("你取消了登陆"), 1));
            Assert.Empty(run.server.Requests);
            Assert.DoesNotContain("加载中", run.Screen);
        }
    }

    [Fact]
    public void LoginErrorLogsOutAndShowsItsAlert()
    {
        using (var run = StartMenu())
        {
            // A stored guest id makes this a returning guest, whose login sends that id.
            GameArchive.SaveGuestId("20002");
            run.server.SetReply("/User/Login", "{\"ret\":1,\"msg\":\"账号已被冻结\"}");
            Assert.True(run.Click("游客登录"));
            Assert.True(run.Click("确定"));
            // The returning guest is signed in by its stored id until the server refuses it.
            Assert.True(GameArchive.IsLogin());

            Assert.True(run.RunUntil(() => run.Screen.Contains("账号已被冻结")));
            // The ret 1 reply logs the user out again, and its msg becomes the alert text.
            Assert.False(GameArchive.IsLogin());
            Assert.Equal("20002", run.server.RequestsTo("/User/Login")[0]["id"]);
            Assert.Equal("StartMenu", run.Scene);
        }
    }
}
