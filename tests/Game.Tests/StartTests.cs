/*
 * Runs the game from its first scene under different saved states and launch inputs, and checks
 * where start-up ends. The possible endings are the intro, or the start menu with the player
 * logged in or logged out. The tests also check what start-up asked of the server and of the
 * bridges. Each test arranges the archive, the reply book and the bridge fields before it calls
 * Load, because start-up reads them as the first scene runs.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshInstallGoesThroughLogoAndIntroToStartMenu()
    {
        using (var run = new GameRun())
        {
            run.Load("Logo");
            // With no saved first-install flag, the logo scene hands over to the intro scene.
            Assert.True(run.RunUntilScene("FirstInstall"));
            // The intro plays a moment before the player skips it.
            run.RunUntil(() => false, 1);
            Assert.True(run.Click("跳过"));
            Assert.True(run.RunUntilScene("StartMenu", 1));
            // Nobody is logged in: the start menu offers the logins.
            Assert.Contains("游客登录", run.Screen);
            // No user is saved, so start-up makes no server request at all.
            Assert.Empty(run.server.Requests);
            // The next start skips the intro.
            Assert.False(GameArchive.IsFirstInstal());
        }
    }

    [Fact]
    public void LoggedInPlayerGetsChapterListsPreloadedThenStartMenu()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SetFirstInstal(false);
            GameArchive.SaveUser(new Model.User { id = "10001", nickname = "小明", age = 5, openQQ = "qq-1" });
            // The push registration id is set before start-up, so the push sign-in can take place
            // and set the alias checked at the end.
            com.baby.aimoshu.JPushBridge.registrationId = "push-1";

            run.Load("Logo");
            Assert.True(run.RunUntilScene("StartMenu"));

            // Ice, then Wood, then Fire, each asked after the previous reply.
            Assert.Equal(new[] { "5", "6", "4" }, run.server.RequestsTo("/Card/ChapterList").Select(r => r["islandID"]).ToArray());
            // The chapter-list requests carry the saved user's id in the account header.
            Assert.Equal("10001", run.server.RequestsTo("/Card/ChapterList")[0].Headers["Auth_Account"]);
            // The replies for islands 5 and 4 land in the ice list and the fire list.
            Assert.Equal(new[] { 501, 502 }, GameData.chapterIceList.Select(c => c.id).ToArray());
            Assert.Equal(new[] { 401, 402 }, GameData.chapterFireList.Select(c => c.id).ToArray());
            Assert.DoesNotContain("游客登录", run.Screen);
            // The push service signed in: its alias is the user.
            Assert.Equal("10001", com.baby.aimoshu.JPushBridge.alias);
            Assert.True(GameArchive.IsSetAlias());
        }
    }

    [Fact]
    public void PartnerAppLaunchLogsInItsUserThenStartMenu()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SetFirstInstal(false);
            // The partner app opens the game with its signed-in user.
            com.baby.aimoshu.VellaniaBridge.launch = "{\"vellania_action\":4,\"authorize\":{\"OpenId\":\"v-9\",\"TrueName\":\"小红\",\"Sex\":\"女\",\"Age\":6,\"access_token\":\"t\",\"token_type\":\"Bearer\"}}";

            run.Load("Logo");
            Assert.True(run.RunUntilScene("StartMenu"));

            // Action 4 in the launch data becomes the auto-login action.
            Assert.Equal(Vellania.VellaniaAction.AudoLogin, GameData.vellaniaAction);
            // The login request carries the partner's open id and age from the launch data; the
            // age 6 is sent as the string "6".
            var login = run.server.RequestsTo("/User/Login")[0];
            Assert.Equal("v-9", login["openVELLANIA"]);
            Assert.Equal("6", login["age"]);
            // After that login, the three chapter lists are fetched just as they are for a saved
            // user.
            Assert.Equal(3, run.server.RequestsTo("/Card/ChapterList").Count);
            // The stored user id is the id from the login reply, not the partner's open id.
            Assert.Equal("10001", GameArchive.GetUserId());
        }
    }

    [Fact]
    public void SavedMusicVolumeIsUsedWhenTheMusicObjectExists()
    {
        using (var run = new GameRun())
        {
            // The volume is saved before the music object exists. The object is tagged Music and
            // survives scene loads, so the logo scene can find it and apply the saved 0.3.
            GameArchive.SetBgmVolume(0.3f);
            GameArchive.SaveAudioSetting();
            var music = new UnityEngine.GameObject("Music") { tag = "Music" };
            music.AddComponent<UnityEngine.AudioSource>();
            UnityEngine.Object.DontDestroyOnLoad(music);

            run.Load("Logo");
            run.RunUntil(() => false, 0.1f);
            Assert.Equal(0.3f, AudioManager.GetBGMVolume());
        }
    }

    [Fact]
    public void PartnerAppIsAskedOncePerSceneLoad()
    {
        using (var run = new GameRun())
        {
            GameArchive.SetFirstInstal(false);
            // The start menu's login panel makes the share manager on first use.
            run.Load("StartMenu");
            run.RunUntil(() => false, 0.1f);
            // Calls from the first load, which also creates the share manager, are cleared so that
            // only the second load's call is counted.
            com.baby.aimoshu.VellaniaBridge.calls.Clear();

            run.Load("StartMenu");
            Assert.Single(com.baby.aimoshu.VellaniaBridge.calls, "receiveAiShangXue");
        }
    }

    [Fact]
    public void StaleSessionAtStartIsLoggedOutThenStartMenu()
    {
        using (var run = new GameRun())
        {
            GameArchive.SetFirstInstal(false);
            GameArchive.SaveUser(new Model.User { id = "10001", nickname = "小明", age = 5 });
            // With this reply to the first chapter-list request, the saved login is dropped and
            // start-up still reaches the start menu with the login options.
            run.server.SetReply("/Card/ChapterList", "{\"ret\":4,\"msg\":\"请重新登录\"}");

            run.Load("Logo");
            Assert.True(run.RunUntilScene("StartMenu"));
            Assert.False(GameArchive.IsLogin());
            Assert.Contains("游客登录", run.Screen);
        }
    }

    [Fact]
    public void EscapeOnTheIntroAsksToQuit()
    {
        using (var run = new GameRun())
        {
            run.Load("FirstInstall");
            run.RunUntil(() => false, 1);
            // The key is pressed after the intro has run for a second, and the quit prompt must
            // appear within one more second.
            UnityEngine.Input.SetKeyDown(UnityEngine.KeyCode.Escape);
            Assert.True(run.RunUntil(() => run.Screen.Contains("退出"), 1));
            Assert.True(run.Click("退出"));
            // The quit request is only recorded by the host, so the test can observe it without
            // ending.
            Assert.True(UnityEngine.EngineHost.QuitRequested);
        }
    }

    [Fact]
    public void PartnerLaunchWithAnUnboundAccountCanGoBackToThePartnerApp()
    {
        using (var run = new GameRun())
        {
            GameArchive.SetFirstInstal(false);
            // The saved user has a QQ id but no partner-app id, while the launch asks to
            // auto-login the partner's open id v-9. The test expects the unbound-account notice,
            // whose button sends control back through the bridge.
            GameArchive.SaveUser(new Model.User { id = "10001", nickname = "小明", age = 5, openQQ = "qq-1" });
            com.baby.aimoshu.VellaniaBridge.launch = "{\"vellania_action\":4,\"authorize\":{\"OpenId\":\"v-9\",\"TrueName\":\"小红\",\"Age\":6}}";

            run.Load("Logo");
            Assert.True(run.RunUntil(() => run.Screen.Contains("还没绑定")));
            Assert.True(run.Click("返回《爱上学》"));
            Assert.Contains("backToAiShangXue", com.baby.aimoshu.VellaniaBridge.calls);
        }
    }
}
