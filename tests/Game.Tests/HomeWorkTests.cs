/*
 * Drives the homework scene through its own UI. Each test builds a GameRun with the reply book
 * loaded, saves a logged-in user of the given role, opens StartMenu, taps the 作业 button and waits
 * until the homework scene shows an expected title. It then clicks tabs or rows, waits on screen
 * text, and checks three things: the requests the test server recorded, the static GameData and
 * LevelManager fields the scene set, and that EngineHost collected no exceptions. GameRun resets
 * the shared static state in its constructor and again in Dispose, so each run sits in a using
 * block.
 */
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeWorkTests
{
    /// <summary>A logged-in student or teacher in the homework scene, opened from the main menu.</summary>
    static GameRun HomeWork(RoleType role, string shown)
    {
        var run = new GameRun();
        run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        // Loading is registered as a scene that builds nothing, so a card that starts loading
        // stops at the switch and leaves the state it set to be checked.
        EngineHost.Scenes["Loading"] = () => { };
        GameArchive.SetFirstInstal(false);
        // The role decides which homework view the scene builds; the callers pass a different
        // expected text for each role.
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5, roleType = role });
        run.Load("StartMenu");
        Assert.True(run.RunUntil(() => run.Screen.Contains("作业")));
        Assert.True(run.Click("作业"));
        // Both the scene name and the text are awaited, because the scene can be active before its
        // list reply fills the screen.
        Assert.True(run.RunUntil(() => run.Scene == "HomeWork" && run.Screen.Contains(shown)));
        return run;
    }

    static T Row<T>(string text) where T : BaseTableViewCell
    {
        // First throws when no active cell of that type has matching text, which fails the test at
        // the lookup. With several matches the first one found is used, so the text should be
        // unique among the active cells.
        return Object.FindObjectsOfType<T>().First(c => c.gameObject.activeInHierarchy && c.GetComponentsInChildren<Text>().Any(t => t.text.Contains(text)));
    }

    [Fact]
    public void AStudentSeesHisHomeworkByStatusTab()
    {
        using (var run = HomeWork(RoleType.Student, "认识钟表"))
        {
            Assert.Contains("分类", run.Screen);
            // The entry tab's list request sends status 0, and its reply fills waitHomeworkList
            // with two homework items.
            Assert.Equal("0", run.server.RequestsTo("/Task/GetMyTask")[0]["status"]);
            Assert.Equal(2, GameData.waitHomeworkList.Count);

            Assert.True(run.Click("错题"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("比较长短")));
            Assert.DoesNotContain("认识钟表", run.Screen);
            Assert.True(run.Click("已完成"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("数一数")));
            // Each tab sends its own GetMyTask request, so the recorded statuses follow the tab
            // order: 0 on entry, -1 for 错题 and 1 for 已完成.
            Assert.Equal(new[] { "0", "-1", "1" }, run.server.RequestsTo("/Task/GetMyTask").Select(r => r["status"]));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AHomeworkListsItsCardsAndACheckedCardIsLoaded()
    {
        using (var run = HomeWork(RoleType.Student, "认识钟表"))
        {
            // The row is tapped by calling its handler directly with no event data, because Click
            // only finds Buttons and Toggles.
            Row<UIHomeWorkItem>("认识钟表").OnPointerClick(null);
            Assert.True(run.RunUntil(() => run.Screen.Contains("任务时间")));
            Assert.Contains("2026.12.10-2026.12.20", run.Screen);
            // Of the waiting homework's two cards, the second was answered already.
            Assert.Contains("(已完成)", Row<UIHomeWorkCardItem>("2").txt_status.text);
            // The first card has an empty status text; only the answered card carries the suffix.
            Assert.Equal(string.Empty, Row<UIHomeWorkCardItem>("1").txt_status.text);

            Row<UIHomeWorkCardItem>("1").OnPointerClick(null);
            // Tapping an unanswered card sends CheckCardStatus and then switches to the empty
            // Loading scene, so the values below are the ones set before the switch.
            Assert.True(run.RunUntilScene("Loading"));
            Assert.Equal("3001", run.server.RequestsTo("/Card/CheckCardStatus")[0]["cardID"]);
            Assert.Equal(3001, LevelManager.card.id);
            Assert.Equal("T1", GameData.currentHomeWork.id);
            Assert.Equal(201, GameData.currentChapter.id);
            Assert.Equal(IslandType.HOMEWORK, GameData.currentIsland);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ATeacherSeesTheChaptersByLevelAndTheChosenChaptersKeys()
    {
        // The teacher's view breaks each title with a newline after every character, so both the
        // labels and the waits use that form.
        using (var run = HomeWork(RoleType.Teacher, "认\n识\n钟\n表"))
        {
            Assert.True(run.Click("比\n较\n长\n短"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("谁更长")));
            // The beginner tab's chapters, as column tabs; the intermediate one's are not shown.
            Assert.Contains("初级\n中级\n高级", run.Screen);
            Assert.DoesNotContain("分\n类", run.Screen);
            // Choosing the chapter column asks for its keys by charterId; the latest such request
            // is for chapter 203.
            Assert.Equal("203", run.server.RequestsTo("/Task/GetMyTaskCharterByCharterId").Last()["charterId"]);
            Assert.Contains("谁更短", run.Screen);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ACardOfATeachersChapterKeyLoadsWithThatChapter()
    {
        using (var run = HomeWork(RoleType.Teacher, "认\n识\n钟\n表"))
        {
            Assert.True(run.Click("比\n较\n长\n短"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("谁更长")));
            // The key row is found by its title and opened; once its cards are listed, the card
            // labelled 2 is opened.
            Row<UIHomeWorkItem>("谁更短").OnPointerClick(null);
            Assert.True(run.RunUntil(() => run.Screen.Contains("可发布关卡")));
            Row<UIHomeWorkCardItem>("2").OnPointerClick(null);
            Assert.True(run.RunUntilScene("Loading"));
            Assert.Equal(3023, LevelManager.card.id);
            // The chapter the teacher opened, not a blank one.
            Assert.Equal(203, GameData.currentChapter.id);
            // A card opened from a teacher's chapter key loads with the homework status NOTSTART.
            Assert.Equal(HomeWorkStatus.NOTSTART, GameData.currentHomeWorkStatus);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AFooterPullAddsTheNextPageOnce()
    {
        using (var run = HomeWork(RoleType.Student, "认识钟表"))
        {
            // The next page's reply is set before the pull, keyed by the query that page sends
            // (status 0, pageIndex 2). It holds the single homework T3.
            run.server.SetReply("/Task/GetMyTask?status=0&pageIndex=2", "{\"ret\":0,\"msg\":\"\",\"MyTaskDatas\":[{\"taskId\":\"T3\",\"charterId\":203,\"charterName\":\"比较长短\",\"charterLevel\":3,\"TaskCards\":[]}]}");
            // Moving the list content to y 150 pulls it past the footer; the list view notices on
            // a later frame and requests the next page.
            Object.FindObjectOfType<UIHomeWorkListController>().listView.refresh.content.anchoredPosition = new Vector2(0, 150);
            Assert.True(run.RunUntil(() => run.Screen.Contains("比较长短")));
            // Exactly three ids means page two was appended once, after the first page's two
            // items, and the controller's count agrees with the stored list.
            Assert.Equal(new[] { "T1", "T2", "T3" }, GameData.waitHomeworkList.Select(h => h.id));
            Assert.Equal(3, Object.FindObjectOfType<UIHomeWorkListController>().GetDataCount());
        }
    }
}
