using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MainMenuTests
{
    const string Chapter = "{{\"id\":{0},\"islandID\":{1},\"cardCount\":2,\"price\":0,\"userFinishCardCount\":{2},\"isFinished\":{3}}}";

    static string ChapterList(int island, bool finished)
    {
        string chapter = string.Format(Chapter, island * 100 + 1, island, finished ? 2 : 0, finished ? "true" : "false");
        return "{\"ret\":0,\"msg\":\"\",\"chapterList\":[" + chapter + "]}";
    }

    static string HomeTips(bool isStudy)
    {
        return "{\"ret\":0,\"msg\":\"\",\"LotteryCount\":3,\"MsgCount\":1,\"IsStudy\":" + (isStudy ? "true" : "false") + ",\"Version\":\"1.0.0\"}";
    }

    /// <summary>A logged-in player on the start menu, the chapter lists and home tips served.</summary>
    static GameRun MainMenu(bool woodFinished, bool isStudy)
    {
        var run = new GameRun();
        GameArchive.SetFirstInstal(false);
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        run.server.SetReply("/User/HomeTips", HomeTips(isStudy));
        run.server.SetReply("/Card/ChapterList?islandID=6", ChapterList(6, woodFinished));
        run.server.SetReply("/Card/ChapterList?islandID=4", ChapterList(4, false));
        run.server.SetReply("/Card/ChapterList?islandID=5", ChapterList(5, false));
        run.Load("StartMenu");
        Assert.True(run.RunUntil(() => GameData.chapterFireList.Count > 0 && GameData.unreadCount.lotteryCount == 3));
        return run;
    }

    [Fact]
    public void LoggedInStartShowsTheMainMenuWithBadgesAndIslandFlags()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SetFirstInstal(false);
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });

            run.Load("Logo");
            Assert.True(run.RunUntil(() => run.Scene == "StartMenu" && run.Screen.Contains("抽奖")));
            Assert.True(run.RunUntil(() => GameData.unreadCount.lotteryCount == 3, 1));
            var menu = Object.FindObjectOfType<UIPanelMainMenu>();
            Assert.Equal("10001", run.server.RequestsTo("/User/HomeTips")[0].Headers["Auth_Account"]);
            // Counts show as numbers, messages and duels as a dot, nothing new hides the badge.
            Assert.Equal("3", menu.red_luck.txt_count.text);
            Assert.True(menu.red_message.gameObject.activeSelf && !menu.red_message.txt_count.gameObject.activeSelf);
            Assert.True(menu.red_pk.gameObject.activeSelf);
            Assert.False(menu.red_homework.gameObject.activeSelf);
            Assert.Contains("闯关", run.Screen);
            Assert.DoesNotContain("加载中", run.Screen);
            // A flag for each chapter of each island; the wood island is in front.
            UIIslandManager island = menu.panel_island;
            Assert.Equal(2, island.list_flag_wood.Count);
            Assert.Equal(2, island.list_flag_ice.Count);
            Assert.Equal(island.rect_wood, island.list_flag_wood[0].transform.parent);
            Assert.True(island.btn_wood.interactable && !island.btn_fire.interactable);

            Assert.True(run.Click("好友"));
            Assert.True(run.RunUntilScene("Friend", 1));
        }
    }

    [Fact]
    public void AFinishedWoodIslandPutsFireInFrontAndTheLevelButtonLeadsThere()
    {
        using (var run = MainMenu(woodFinished: true, isStudy: true))
        {
            // Ice, Wood, Fire: each asked after the previous reply.
            Assert.Equal(new[] { "5", "6", "4" }, run.server.RequestsTo("/Card/ChapterList").Select(r => r["islandID"]).ToArray());
            Assert.Equal(IslandType.Fire, GameData.currentIsland);
            var island = Object.FindObjectOfType<UIIslandManager>();
            Assert.Equal(island.rect_fire, island.userPhoto.transform.parent);

            Assert.True(run.Click("闯关"));
            Assert.True(run.RunUntilScene("Island", 1));
            Assert.Equal(IslandType.Fire, GameData.currentIsland);
        }
    }

    [Fact]
    public void AnIslandIsLockedUntilTheLearnIslandWasStudied()
    {
        using (var run = MainMenu(woodFinished: false, isStudy: false))
        {
            Assert.True(run.Click("木妖岛"));
            Assert.Contains("请先到学魔数内学习和体验", run.Screen);
            Assert.Equal("StartMenu", run.Scene);
            Assert.True(run.Click("确定"));
            Assert.True(run.RunUntilScene("Learn", 1));
        }
    }

    [Fact]
    public void SwipesTurnTheIslandsRoundInARing()
    {
        using (var run = MainMenu(woodFinished: false, isStudy: true))
        {
            var island = Object.FindObjectOfType<UIIslandManager>();
            var left = new PointerEventData(null) { delta = new Vector2(-5, 0) };
            island.OnEndDrag(left);
            Assert.Equal(IslandType.Fire, GameData.currentIsland);
            island.OnEndDrag(left);
            Assert.Equal(IslandType.Ice, GameData.currentIsland);
            island.OnEndDrag(new PointerEventData(null) { delta = new Vector2(5, 0) });
            Assert.Equal(IslandType.Fire, GameData.currentIsland);
            Assert.True(island.btn_fire.interactable && !island.btn_wood.interactable && !island.btn_ice.interactable);
        }
    }
}
