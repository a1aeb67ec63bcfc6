/*
 * Drives a chapter's report and its share flow from start to end through a scripted game run.
 * ChapterReport logs a player in, walks from the start menu to a chapter's report and hands back
 * the live run. Each test then clicks through the report and checks the server requests, the
 * captured screenshot, the share record and the saved player. Stubs set before the scenes load,
 * such as the QQ sign-in profiles, decide which share path the interface takes. The last two tests
 * build a run without the report, to check the partner-app query and a share panel that has no
 * counter.
 */
using System.Collections;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using Model;
using UnityEngine;
using Xunit;

public class ShareTests
{
    /// <summary>A logged-in player's report of the finished first chapter of the learn island.</summary>
    static GameRun ChapterReport(bool qqInstalled)
    {
        var run = new GameRun();
        run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        if (qqInstalled)
        {
            ShareSDK.profiles[PlatformType.QQ] = ShareSDK.profiles[PlatformType.QQZone] = new Hashtable { { "userID", "qq-1" }, { "nickname", "小明" } };
        }
        // Marking the first install as done skips the intro, and the saved user means the start
        // menu opens for a logged-in player.
        GameArchive.SetFirstInstal(false);
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        run.Load("StartMenu");
        Assert.True(run.RunUntil(() => run.Screen.Contains("学魔数")));
        Assert.True(run.Click("学魔数"));
        Assert.True(run.RunUntil(() => run.Screen.Contains("学魔数 第一章")));
        Assert.True(run.Click("开始"));
        Assert.True(run.RunUntil(() => run.Screen.Contains("找规律")));
        Assert.True(run.Click("报告"));
        Assert.True(run.RunUntil(() => run.Screen.Contains("比较大小")));
        return run;
    }

    [Fact]
    public void TheChapterReportShowsTheChaptersKeyRecords()
    {
        using (var run = ChapterReport(false))
        {
            // The key records are fetched for the chapter that was opened, id 101, which is sent
            // as a query parameter.
            Assert.Equal("101", run.server.RequestsTo("/Card/ChapterKeyRecord")[0].Query["chapterID"]);
            Assert.Contains("数数", run.Screen);
            Assert.Contains("75.00%", run.Screen);
            Assert.Contains("闯关成功次数：3", run.Screen);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void SharingTheReportCapturesUploadsSharesAndCreditsTheReward()
    {
        using (var run = ChapterReport(true))
        {
            Assert.True(run.Click("QQ"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("您已成功闯过")));
            // The capture is written under the screenshot path with a fixed name. Reading it back
            // as text finds the report's heading, which shows the capture was taken of the report
            // screen.
            string file = UrlManager.GetCaptureScreenshotPath() + "Lexidata.jpg";
            Assert.Contains("比较大小", File.ReadAllText(file));

            Assert.True(run.Click("分享"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("分享成功")));
            var upload = run.server.RequestsTo("/Share/UploadImage").Single();
            Assert.Equal("101", upload.Form["targetId"]);
            // The upload sends the captured file itself, base64-encoded and tagged with the
            // chapter id.
            Assert.Equal(File.ReadAllBytes(file), System.Convert.FromBase64String(upload.Form["image"]));
            var shared = ShareSDK.shared.Single().fields;
            // The shared link is built from image id 7001, and the share points at the local
            // capture file.
            Assert.Equal(UrlManager.GetShareImageUrl(7001), shared["url"]);
            Assert.Equal(file, shared["imagePath"]);
            Assert.Single(run.server.RequestsTo("/Share/AwardShare"));
            Assert.Equal(30, GameArchive.GetGameUser().crystal);
            Assert.Equal(8, GameArchive.GetGameUser().HP);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ACancelledShareGivesNothing()
    {
        using (var run = ChapterReport(false))
        {
            // Read before sharing, so that the check after the cancel compares against the
            // player's own starting count.
            int crystal = GameArchive.GetGameUser().crystal;
            Assert.True(run.Click("教育平台"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("您已成功闯过")));
            Assert.True(run.Click("分享"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("你取消了分享")));
            Assert.Empty(run.server.RequestsTo("/Share/AwardShare"));
            Assert.Equal(crystal, GameArchive.GetGameUser().crystal);
        }
    }

    [Fact]
    public void AReportWithNoAnswerShowsEmptyBars()
    {
        using (var run = ChapterReport(false))
        {
            // Replaces the key-record reply with one where nothing was answered. Closing and
            // reopening the report makes it fetch again and get this reply.
            run.server.SetReply("/Card/ChapterKeyRecord?chapterID=101", "{\"ret\":0,\"msg\":\"\",\"overview\":{\"chapterId\":101,\"surpassRate\":0,\"cardCount\":3,\"successRate\":0,\"playCount\":0,\"successCount\":0}," +
                "\"keyRecordList\":[{\"id\":1,\"name\":\"数数\",\"answerCount\":0,\"failureCount\":0}]}");
            Assert.True(run.Click("关闭"));
            Assert.True(run.Click("报告"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("闯关成功次数：0")));
            // One more frame lets the bar layout apply before its width is read; a zero answer
            // count is expected to give a zero-width bar.
            EngineHost.Step();
            // Only the active row counts, and Single fails if the report shows no rows or more
            // than one.
            Assert.Equal(0f, Object.FindObjectsOfType<UIChapterKeyRecordItem>().Single(x => x.gameObject.activeInHierarchy).rect_slider.sizeDelta.x);
        }
    }

    [Fact]
    public void EachSceneLoadAsksThePartnerAppForItsSignInOnce()
    {
        using (var run = new GameRun())
        {
            // The manager exists before any scene loads, and Blank is registered as an empty
            // scene, so the one call counted below is made on the scene load itself.
            Assert.NotNull(ShareSDKManager.instance);
            EngineHost.Scenes["Blank"] = () => { };
            run.Load("Blank");
            run.RunUntil(() => false, 0.1f);
            Assert.Single(com.baby.aimoshu.VellaniaBridge.calls, c => c == "receiveAiShangXue");
        }
    }

    [Fact]
    public void ASharePanelWithoutACharacterCounterIsSetUp()
    {
        using (var run = new GameRun())
        {
            UIPanelShare share = new GameObject("Share").AddComponent<UIPanelShare>();
            // With no counter text the panel must still set up. The run lets its start-up code
            // execute, and the close button then hides the panel without throwing.
            share.txt_charCount = null;
            run.RunUntil(() => false, 0.1f);
            share.btn_close.onClick.Invoke();
            Assert.False(share.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
