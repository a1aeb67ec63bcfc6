/*
 * Drives the News scene and the partner-launched New Year level through a GameRun whose fake
 * server answers from replies.json. Each test then checks the requests that server recorded, by
 * path, and the text on screen. Open logs player 10001 in through GameArchive, jumps to the news
 * with LevelManager.GotoNews and waits for an event item's title, so every test built on it starts
 * with the list already served. The New Year tests begin at the Logo scene with a launch string
 * put on the bridge first, so login and level choice come from that string. Tests move the run
 * forward with RunUntil, RunUntilScene, EngineHost.Step and EngineHost.Run.
 */
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The News scene (news, adverts, a news item's page and its event chapter) and the partner's New
/// Year level, as the start program's scene table builds them, served by its reply book.
/// </summary>
public class NewsTests
{
    /// <summary>A logged-in five-year-old in the News scene, the news served.</summary>
    static GameRun Open()
    {
        var run = new GameRun();
        // The reply book is read from the test output folder, so replies.json must sit next to the
        // test assembly; paths a test does not override with SetReply are answered from it.
        run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        GameArchive.SetFirstInstal(false);
        // The User and the GameUser share id 10001, which later requests carry in the Auth_Account
        // header; age 5 is what NewsList is expected to send as year.
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        GameArchive.SaveGameUser(new GameUser { id = "10001", nickname = "小明", crystal = 20 });
        LevelManager.GotoNews();
        // Waiting for an item title from the reply book, not just for the scene, means callers
        // find the news list already drawn; the assert fails the setup if it never appears.
        Assert.True(run.RunUntil(() => run.Screen.Contains("新春闯关活动")));
        return run;
    }

    [Fact]
    public void NewsAndAdvertsComeFromTheServerAndOpeningANewsItemShowsItsPageAndMarksItRead()
    {
        using (var run = Open())
        {
            var sent = run.server.RequestsTo("/News/NewsList")[0];
            Assert.Equal("5", sent["year"]);
            Assert.Equal("10001", sent.Headers["Auth_Account"]);
            // Both titles appear one after the other, which pins the order in which the list reply
            // gives them.
            Assert.Contains("寒假数学营开营啦\n新春闯关活动", run.Screen);

            // The adverts in the order of their positions; the second one's picture is fetched.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/img/card.png").Count == 1));
            var adverts = Object.FindObjectOfType<UINewsManager>().advertParent.GetComponentsInChildren<UIAdvertItem>();
            // The advert items are read from advertParent in child order, and ids 1 then 2 must
            // come out.
            Assert.Equal(new[] { 1, 2 }, adverts.Select(a => a.model.id));
            // The click is raised directly on the second item's handler; the engine host logs
            // Application.OpenURL calls, and that log is what the next assert reads.
            adverts[1].OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            Assert.Contains(EngineHost.Log, line => line.EndsWith("Application.OpenURL: http://site.example/ad/store.html"));

            Assert.True(run.Click("寒假数学营开营啦"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("每天一关")));
            // Opening the plain item asks for its details by id 31, then posts UpdateUserNews, the
            // call that marks it read; the count of one checks it is sent once.
            Assert.Equal("31", run.server.RequestsTo("/News/GetNewsInfo")[0]["id"]);
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/News/UpdateUserNews").Count == 1));
            Assert.Equal("POST", run.server.RequestsTo("/News/UpdateUserNews")[0].Method);
            // A news item that links no chapter offers none.
            Assert.DoesNotContain("去闯关", run.Screen);

            Assert.True(run.Click("关闭"));
            // One Step after closing lets the page go away before the screen is read again.
            EngineHost.Step();
            Assert.DoesNotContain("每天一关", run.Screen);
        }
    }

    [Fact]
    public void AnEventNewsItemLeadsToItsChapterWhoseBackReturnsToTheNews()
    {
        using (var run = Open())
        {
            Assert.True(run.Click("新春闯关活动"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("去闯关")));
            Assert.True(run.Click("去闯关"));
            Assert.True(run.RunUntilScene("IslandEvent"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("数鞭炮")));
            // The chapter's cards are asked for with chapterID 801, the chapter this news item
            // links.
            Assert.Equal("801", run.server.RequestsTo("/Card/CardList")[0]["chapterID"]);
            Assert.Contains("新春闯关\n春联配对", run.Screen);
            // These are static GameData values left behind by the chapter; isLoadCard being true
            // shows that the card list reply was taken in.
            Assert.Equal(IslandType.Event, GameData.currentIsland);
            Assert.True(GameData.eventChapter.isLoadCard);

            // Back from the event chapter goes to News rather than to the island map.
            Assert.True(run.Click("返回"));
            Assert.True(run.RunUntilScene("News"));
        }
    }

    /// <summary>
    /// Launch string for the partner bridge: action 3, level number 2 and an authorize block whose
    /// OpenId, v-9, becomes the key the login sends.
    /// </summary>
    const string NewYearLaunch = "{\"vellania_action\":3,\"level\":{\"number\":2,\"name\":\"我猜我猜\",\"isLoadCard\":false},\"authorize\":{\"OpenId\":\"v-9\",\"TrueName\":\"小红\",\"Sex\":\"女\",\"Age\":6,\"access_token\":\"t\",\"token_type\":\"Bearer\"}}";

    [Fact]
    public void ThePartnersNewYearLinkLogsInAndPlaysTheFirstCardOfItsLevel()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SetFirstInstal(false);
            // The launch string is a static on the bridge, set before Logo loads so that start-up
            // finds it waiting.
            com.baby.aimoshu.VellaniaBridge.launch = NewYearLaunch;

            run.Load("Logo");
            // The start is allowed 20 units of run time, as it passes through login and several
            // card requests.
            Assert.True(run.RunUntilScene("CardGame", 20));

            // The OpenId goes to Login as openVELLANIA, level number 2 becomes gid, and the list's
            // first card, 1002 in the reply book, is checked and then fetched.
            Assert.Equal("v-9", run.server.RequestsTo("/User/Login")[0]["openVELLANIA"]);
            Assert.Equal("2", run.server.RequestsTo("/Card/GetActiveCardList")[0]["gid"]);
            Assert.Equal("1002", run.server.RequestsTo("/Card/CheckCardStatus")[0]["cardID"]);
            Assert.Equal("1002", run.server.RequestsTo("/Card/CardDetail")[0]["cardID"]);
            Assert.Equal(IslandType.NewYear, GameData.currentIsland);
        }
    }

    [Fact]
    public void ANewYearLevelWithoutCardsSendsThePlayerBackToThePartnersEvent()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            // An empty cardList overrides the book for this one path, so the level has no card to
            // play.
            run.server.SetReply("/Card/GetActiveCardList", "{\"ret\":0,\"msg\":\"\",\"cardList\":[]}");
            GameArchive.SetFirstInstal(false);
            com.baby.aimoshu.VellaniaBridge.launch = NewYearLaunch;

            run.Load("Logo");
            Assert.True(run.RunUntil(() => run.Screen.Contains("还没有题卡"), 20));
            Assert.True(run.Click("返回闯年关"));
            // The back button asks the bridge to return to the partner's event, and the bridge
            // records the call's name in calls.
            Assert.Contains("backTo2017NewYearActivity", com.baby.aimoshu.VellaniaBridge.calls);
            // No card status check is sent, since there is no first card to check.
            Assert.Empty(run.server.RequestsTo("/Card/CheckCardStatus"));
        }
    }

    [Fact]
    public void LeavingTheEventChapterBeforeItsCardsArriveDropsTheirReply()
    {
        using (var run = Open())
        {
            // The chapter is set up directly, not through the news page, with id 801 as the event
            // item links it.
            GameData.eventChapter = new ChapterEvent { chapterId = 801, chapterName = "新春闯关" };
            LevelManager.GotoIslandEvent();
            // One Step lets the event scene start and send its CardList request before the player
            // leaves it.
            EngineHost.Step();
            // Back to the news at once, before the chapter's cards arrive.
            LevelManager.GotoNews();
            // A second NewsList shows the news scene has loaded again.
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/News/NewsList").Count == 2));
            // One more unit of run time gives the pending card reply a chance to arrive after its
            // scene is gone.
            EngineHost.Run(1);
            // Exactly one CardList was sent, so the screen check below concerns the dropped reply
            // and not a retry.
            Assert.Single(run.server.RequestsTo("/Card/CardList"));
            // Had it reached the left chapter, it would fail there and put a network alert over the news.
            Assert.DoesNotContain("网络可能不稳定", run.Screen);
        }
    }
}
