using System.IO;
using System.Linq;
using System.Reflection;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DuelTests
{
    /// <summary>小明 logged in, the start program's reply book served, the duel scene loaded (with an intent of that page).</summary>
    static GameRun Duels(LevelPage page = LevelPage.None)
    {
        var run = new GameRun();
        run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        EngineHost.Scenes["Loading"] = () => { };
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        // With no page, the public entry is used; any other page goes through the private loader
        // so the scene starts with an intent for that page.
        if (page == LevelPage.None)
        {
            LevelManager.GotoPKInfo();
        }
        else
        {
            // As LevelManager loads a scene with an intent.
            typeof(LevelManager).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "PKInfo", new Intent(page) });
        }
        return run;
    }

    static UIPKInfoManager Scene
    {
        // Looked up on every read, so it always refers to whichever PKInfo scene is currently
        // loaded.
        get { return Object.FindObjectOfType<UIPKInfoManager>(); }
    }

    [Fact]
    public void APlayerChallengesAFriendAtACardLevelAndTheDuelsCardIsLoaded()
    {
        using (var run = Duels())
        {
            // The screen text keeps its rich-text tags, so the waiting count has to be matched
            // together with its color markup.
            Assert.True(run.RunUntil(() => run.Screen.Contains("等待应战：<color=red>1</color>")));
            // The duel scene asks for the friend list with type "2"; the friends scene sends "0"
            // for the same call.
            Assert.Equal("2", run.server.RequestsTo("/Friendship/GetMyFriend")[0]["type"]);
            Assert.True(run.Click("挑战"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("确定要对\"小红\"发起PK吗？")));
            Assert.True(run.Click("确定"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("开始PK")));
            Assert.True(run.Click("4级"));
            Assert.True(run.Click("开始PK"));

            // The empty Loading scene from the setup marks the hand-off to the card, so launch
            // state is checked once it is reached.
            Assert.True(run.RunUntilScene("Loading"));
            var launch = run.server.RequestsTo("/PK/LaunchPK")[0];
            Assert.Equal("10002", launch["inviteeId"]);
            Assert.Equal("4", launch["cardLevel"]);
            // The card is checked only after the launch request, and the card id loaded matches
            // the one checked.
            Assert.Equal("1002", run.server.RequestsTo("/Card/CheckCardStatus")[0]["cardID"]);
            Assert.Equal(1002, LevelManager.card.id);
            Assert.Equal(501, GameData.currentPKInfo.id);
            Assert.Equal(IslandType.APK, GameData.currentIsland);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void WithNoFriendAPlayerDuelsARandomPlayer()
    {
        using (var run = Duels())
        {
            // This reply is keyed to the type=2 query, so only the duel scene's friend request
            // gets the empty list that brings up random duels.
            run.server.SetReply("/Friendship/GetMyFriend?type=2", "{\"ret\":0,\"msg\":\"\",\"UserMsg\":[]}");
            Assert.True(run.RunUntil(() => run.Screen.Contains("随机PK")));
            Assert.True(run.Click("随机PK"));
            Assert.True(run.Click("开始PK"));
            Assert.True(run.RunUntilScene("Loading"));
            // No level was clicked here, so the default level "3" is sent; the friend test picked
            // "4级" and sent "4".
            Assert.Equal("3", run.server.RequestsTo("/PK/RandomPK")[0]["cardLevel"]);
            // A random duel must not also send a friend launch.
            Assert.Empty(run.server.RequestsTo("/PK/LaunchPK"));
            Assert.Equal(1001, LevelManager.card.id);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    /// <summary>The friend's row with duels waiting opens them (/PK/WaitingPKList).</summary>
    static void OpenWaitList(GameRun run)
    {
        Assert.True(run.RunUntil(() => run.Screen.Contains("等待应战")));
        // Only rows shown in the hierarchy count, and Single fails the test if two shown rows have
        // index 0.
        Object.FindObjectsOfType<UIPKFriendItem>().Single(c => c.gameObject.activeInHierarchy && c.index == 0).OnPointerClick(null);
        Assert.True(run.RunUntil(() => run.Screen.Contains("小红\n向您发起了对战")));
        Assert.Equal("10002", run.server.RequestsTo("/PK/WaitingPKList")[0]["targetId"]);
    }

    [Fact]
    public void AcceptingAWaitingDuelOpensItsCard()
    {
        using (var run = Duels())
        {
            OpenWaitList(run);
            Assert.True(run.Click("接受PK"));
            Assert.True(run.RunUntilScene("Loading"));
            var update = run.server.RequestsTo("/PK/UpdatePKStatus")[0];
            Assert.Equal("503", update["pkId"]);
            // Accepting sends type "0". Marking a result as read sends type "1" to the same
            // endpoint.
            Assert.Equal("0", update["type"]);
            Assert.Equal(((int)PKStatus.continuing).ToString(), update["status"]);
            Assert.Equal(1001, LevelManager.card.id);
            Assert.Equal(503, GameData.currentPKInfo.id);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void IgnoringAWaitingDuelSendsTheIgnoreStatusAndStays()
    {
        using (var run = Duels())
        {
            OpenWaitList(run);
            Assert.True(run.Click("忽略"));
            // Wait for the status request first, then run a little longer so a late scene change
            // or card check would still be caught.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/PK/UpdatePKStatus").Count == 1));
            Assert.Equal(((int)PKStatus.ignore).ToString(), run.server.RequestsTo("/PK/UpdatePKStatus")[0]["status"]);
            run.RunUntil(() => false, 1);
            Assert.Equal("PKInfo", run.Scene);
            Assert.Empty(run.server.RequestsTo("/Card/CheckCardStatus"));
            Assert.Contains("已结束", run.Screen);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void TheRecordListIsStoredAndReadBackByRole()
    {
        using (var run = Duels())
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("小红")));
            Assert.True(run.Click("PK记录"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("重新PK")));
            Assert.Equal(((int)PKType.History).ToString(), run.server.RequestsTo("/PK/PKRecordList")[0]["type"]);
            Assert.Contains("回答错误", run.Screen);
            // The records are stored by role for the player: 503 as invitee, 504 as sponsor.
            Assert.Equal(new[] { 503 }, GameDB.GetPKInfoArray(PKType.Invitee, "10001", 1, 10).Select(p => p.id));
            Assert.Equal(new[] { 504 }, GameDB.GetPKInfoArray(PKType.Sponsor, "10001", 1, 10).Select(p => p.id));
            Assert.Equal(PKResultStatus.SponsorWin, GameDB.GetPKInfoArray(PKType.Sponsor, "10001", 1, 10)[0].resultStatus);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AFinishedDuelShowsItsResultAndIsMarkedRead()
    {
        using (var run = Duels())
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("小红")));
            Assert.True(run.Click("PK记录"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("查看")));
            Assert.True(run.Click("查看"));
            // Taken before it is shown: the panel exists while inactive, and the wait below needs
            // the same object.
            var result = Scene.panel_pkResult;
            Assert.True(run.RunUntil(() => result.activeSelf && result.pkInfo != null));
            Assert.Equal("504", run.server.RequestsTo("/PK/GetPKInfoDetail")[0]["pkId"]);
            // Viewing a finished duel marks it read, and that request can arrive after the panel
            // shows.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/PK/UpdatePKStatus").Count == 1));
            Assert.Equal("1", run.server.RequestsTo("/PK/UpdatePKStatus")[0]["type"]);
            // 小明 launched it and won: the win title, his points with the duel's prize.
            Assert.Same(result.spr_win, result.img_title.overrideSprite);
            Assert.Contains("7", run.Screen);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AResultIsALossForTheOtherSideAndADrawForBoth()
    {
        using (var run = Duels())
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("小红")));
            var result = Scene.panel_pkResult;
            var info = new PKInfo { id = 9, inviteeUser = new User { id = "10002", nickname = "小红" }, sponsorUser = new User { id = "10001", nickname = "小明" } };
            // Equal times on both sides, so only resultStatus decides the title.
            info.inviteeAnswerRecord.useTime = 10;
            info.sponsorAnswerRecord.useTime = 10;
            info.resultStatus = PKResultStatus.InviteeWin;
            result.SetResult(info);
            Assert.Same(result.spr_lose, result.img_title.overrideSprite);
            // Both draw statuses give the draw title and hide sharing, even after a result that
            // showed them.
            foreach (var draw in new[] { PKResultStatus.DrawWin, PKResultStatus.DrawLose })
            {
                info.resultStatus = draw;
                result.SetResult(info);
                Assert.Same(result.spr_draw, result.img_title.overrideSprite);
                Assert.False(result.btn_share.gameObject.activeSelf);
            }
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void MyReceivedDuelsPageOpensTheReceivedTab()
    {
        using (var run = Duels(LevelPage.MyReceive))
        {
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/PK/PKRecordList").Count > 0));
            // The received-duels page requests records as invitee and turns that tab on.
            Assert.Equal(((int)PKType.Invitee).ToString(), run.server.RequestsTo("/PK/PKRecordList")[0]["type"]);
            Assert.True(Scene.panel_pkList.tog_invitee.isOn);
            Assert.True(run.RunUntil(() => run.Screen.Contains("接受PK")));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ADuelOpenedFromANotificationShowsItsDetailThenTheFriends()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
            // The detail is opened directly, with no duel scene loaded first; closing it must
            // still lead to the friend list.
            LevelManager.GotoPKDetail(504);
            Assert.True(run.RunUntil(() => run.Screen.Contains("重新PK")));
            Assert.Equal("504", run.server.RequestsTo("/PK/GetPKInfoDetail")[0]["pkId"]);
            // Time format is minutes ' seconds " hundredths: 0 min, 20 s, 25 hundredths.
            Assert.Contains("0'20\"25", run.Screen);
            Assert.True(run.Click("关闭"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("等待应战") && !run.Screen.Contains("重新PK")));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
    [Fact]
    public void BackFromTheStoreOpenedForADuelLeavesTheCardLevelsShown()
    {
        using (var run = Duels())
        {
            // A failing card check must open the store offer; leaving the store must not reset the
            // level choice.
            run.server.SetReply("/Card/CheckCardStatus", "{\"ret\":8,\"msg\":\"水晶不足\"}");
            Assert.True(run.RunUntil(() => run.Screen.Contains("挑战")));
            Assert.True(run.Click("挑战"));
            Assert.True(run.Click("确定"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("开始PK")));
            Assert.True(run.Click("开始PK"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("水晶不足")));
            Assert.True(run.Click("购买水晶"));
            Assert.True(Scene.panel_store.activeSelf);
            Input.SetKeyDown(KeyCode.Escape);
            Assert.True(run.RunUntil(() => !Scene.panel_store.activeSelf));
            Assert.True(Scene.panel_selectPKCardLevel.activeSelf);
            Assert.Contains("开始PK", run.Screen);
        }
    }
    [Fact]
    public void AnAnswerTimeShowsItsHundredthsInTwoDigits()
    {
        using (var run = Duels())
        {
            Assert.True(run.RunUntil(() => run.Screen.Contains("小红")));
            var info = new PKInfo { id = 9, inviteeUser = new User { id = "10002", nickname = "小红" }, sponsorUser = new User { id = "10001", nickname = "小明" } };
            // 65.0625 s is 1 min 5 s with 6.25 hundredths left. The seconds get no leading zero,
            // and the hundredths are raised to the next whole and padded, so 6.25 shows as "07".
            info.sponsorAnswerRecord.useTime = 65.0625f;
            Scene.panel_pkResult.SetResult(info);
            Assert.Equal("1'5\"07", Scene.panel_pkResult.user_sponsor.txt_time.text);
        }
    }
}
