/*
 * Tests the learn island scene, reached from the start menu's 学魔数 button with the reply book
 * loaded and a saved user. The tests cover the island 1 chapter list and its cache in GameDB, and
 * opening a chapter's cards with the check made before a card loads. They also cover coming back
 * from a card, refused checks shown as alerts, a chapter unlocked by reading its description, and
 * Escape stepping back through the screens. Each test waits on screen text, then reads the
 * requests recorded by the test server and the static game state.
 */
using System.Linq;
using Model;
using UnityEngine;
using Xunit;

public class IslandsTests
{
    /// <summary>A logged-in player on the learn island, the start program's reply book served.</summary>
    static GameRun LearnIsland()
    {
        var run = new GameRun();
        run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        // An empty Loading scene ends a card's load at the scene switch, so the state the card set
        // can be read afterwards.
        EngineHost.Scenes["Loading"] = () => { };
        GameArchive.SetFirstInstal(false);
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        run.Load("StartMenu");
        Assert.True(run.RunUntil(() => run.Screen.Contains("学魔数")));
        Assert.True(run.Click("学魔数"));
        Assert.True(run.RunUntil(() => run.Scene == "Learn" && run.Screen.Contains("学魔数 第一章")));
        return run;
    }

    [Fact]
    public void TheLearnIslandListsItsChaptersFromTheServer()
    {
        using (var run = LearnIsland())
        {
            // The menu asks for the other islands' lists, never for this one's.
            Assert.Contains(run.server.RequestsTo("/Card/ChapterList"), r => r.Query["islandID"] == "1");
            var list = Object.FindObjectOfType<UIPanelChapterList>();
            // The panel holds the two served chapters in reply order.
            Assert.Equal(new[] { 101, 102 }, list.data.Select(c => c.id));
            // Kept for the next visit.
            Assert.Equal(2, GameDB.GetChapterArray(IslandType.Learn).Length);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AChapterListsItsCardsAndACheckedCardIsLoaded()
    {
        using (var run = LearnIsland())
        {
            Assert.True(run.Click("开始"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("找规律")));
            // CardList sends the chapter id in the query string; 101 is the first chapter, the one
            // 开始 opened.
            Assert.Equal("101", run.server.RequestsTo("/Card/CardList")[0].Query["chapterID"]);

            Assert.True(run.Click("比大小"));
            Assert.True(run.RunUntilScene("Loading"));
            // CheckCardStatus sends cardID in the form body, unlike the query used by CardList.
            Assert.Equal("1002", run.server.RequestsTo("/Card/CheckCardStatus")[0].Form["cardID"]);
            Assert.Equal(1002, LevelManager.card.id);
            Assert.Equal(101, GameData.currentChapter.id);
            Assert.Equal(20, GameArchive.GetGameUser().crystal);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void BackFromACardTheChaptersCardsShowAgainWithoutAnError()
    {
        using (var run = LearnIsland())
        {
            Assert.True(run.Click("开始"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("找规律")));
            Assert.True(run.Click("比大小"));
            Assert.True(run.RunUntilScene("Loading"));
            // The card's 返回.
            LevelManager.BackToCardList();
            Assert.True(run.RunUntil(() => run.Scene == "Learn" && run.Screen.Contains("找规律")));
            // RunUntil gives false when its condition stays false for the whole 3 seconds, so this
            // asserts that no log line starting with Error: appeared in that time.
            Assert.False(run.RunUntil(() => EngineHost.Log.Any(line => line.StartsWith("Error:")), 3));
            // Returning rebuilds the Learn scene, which asks for the island 1 list again, so there
            // are two such requests in all.
            Assert.Equal(2, run.server.RequestsTo("/Card/ChapterList").Count(r => r.Query["islandID"] == "1"));
        }
    }

    [Fact]
    public void ShortOfCrystalsOrHealthTheCardStaysAndTheAlertTellsWhy()
    {
        using (var run = LearnIsland())
        {
            Assert.True(run.Click("开始"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("找规律")));
            // The reply for the path is swapped before each tap, first ret 8 and then ret 9, and
            // each alert shows its reply's msg.
            run.server.SetReply("/Card/CheckCardStatus", "{\"ret\":8,\"msg\":\"水晶不足\"}");
            Assert.True(run.Click("比大小"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("水晶不足")));
            // The check is over: another card can be tried.
            run.server.SetReply("/Card/CheckCardStatus", "{\"ret\":9,\"msg\":\"体力不足\"}");
            Assert.True(run.Click("找规律"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("体力不足")));
            // Both taps reached the server, so the first refusal did not block the next check. The
            // scene stays Learn because no card loaded.
            Assert.Equal(2, run.server.RequestsTo("/Card/CheckCardStatus").Count);
            Assert.Equal("Learn", run.Scene);
        }
    }

    [Fact]
    public void AnUnreadLearnChapterPlaysOnceItsDescriptionWasRead()
    {
        using (var run = LearnIsland())
        {
            var list = Object.FindObjectOfType<UIPanelChapterList>();
            // The > button pages to the second chapter, whose play button is disabled while the
            // chapter is unread.
            Assert.True(run.Click(">"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("学魔数 第二章")));
            Assert.False(list.btn_play.interactable);

            Assert.True(run.Click("详情"));
            // Reading the description sends EditCharterIsRead with the chapter id in the form,
            // enables play and marks the cached chapter as read.
            Assert.True(run.RunUntil(() => list.btn_play.interactable));
            Assert.Contains("认识数字", run.Screen);
            Assert.Equal("102", run.server.RequestsTo("/Card/EditCharterIsRead")[0].Form["chapterID"]);
            Assert.True(GameDB.GetChapterArray(IslandType.Learn).Single(c => c.id == 102).isRead);
        }
    }

    [Fact]
    public void EscapeStepsBackFromTheCardsToTheChaptersThenToTheMenu()
    {
        using (var run = LearnIsland())
        {
            Assert.True(run.Click("开始"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("找规律")));
            // The first Escape closes the card list but keeps the chapter panel; the second leaves
            // for StartMenu.
            Input.SetKeyDown(KeyCode.Escape);
            Assert.True(run.RunUntil(() => !run.Screen.Contains("找规律")));
            Assert.Equal("Learn", run.Scene);
            Assert.Contains("学魔数 第一章", run.Screen);
            Input.SetKeyDown(KeyCode.Escape);
            Assert.True(run.RunUntilScene("StartMenu"));
        }
    }
}
