/*
 * Drives the rescue-animals page through GameRun: each test loads the "Animals" scene against a
 * scripted server, clicks on-screen labels, runs frames until expected text shows, then checks the
 * screen, the requests the server got and game state. Animals is the shared setup, with replies
 * from replies.json beside the test binaries; the second test sets one reply itself instead. Each
 * run is disposed by its using block.
 */
using System.IO;
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimalsTests
{
    /// <summary>A logged-in player arriving on the rescue-animals page, with the start program's replies.</summary>
    static GameRun Animals(LevelPage page = LevelPage.None)
    {
        var run = new GameRun();
        // Read when the scene loads: arriving from NewYear opens the wait list at once, and the
        // page is reset to None afterwards.
        LevelManager.page = page;
        run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        GameArchive.SetFirstInstal(false);
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        run.Load("Animals");
        // Setup returns only once the page shows 2 chances, so every caller starts from a loaded
        // page.
        Assert.True(run.RunUntil(() => run.Screen.Contains("还有<color=red>2</color>次解救机会")));
        return run;
    }

    [Fact]
    public void SavingAnAnimalFromTheWaitListSendsItsRequestAndMovesItToTheSavedList()
    {
        using (var run = Animals())
        {
            Assert.True(run.Click("解救动物"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("金丝猴")));
            Assert.Contains("您有<color=red>2</color>次解救动物的机会", run.Screen);
            Assert.True(run.Click("小熊猫"));
            var saving = Object.FindObjectOfType<UISavingAnimalView>();
            Assert.True(saving.activeSelf);

            // Each tap shows the next crack; the tap after the last one frees the animal.
            for (int i = 0; i < 3; i++)
            {
                // The condition is never met, so this just runs 0.6 s of frames before each tap.
                run.RunUntil(() => false, 0.6f);
                // The tap goes straight to the view with no event data.
                saving.OnPointerDown(null);
            }
            Assert.True(run.RunUntil(() => run.Screen.Contains("成功解救<color=red>小熊猫</color>!")));
            // Single also fails if the rescue was posted more than once.
            var request = run.server.RequestsTo("/Animal/RescuedAnimal").Single();
            Assert.Equal("11", request.Form["id"]);
            Assert.Contains("您有<color=red>1</color>次解救动物的机会", run.Screen);
            Assert.Contains("已解救<color=red>2</color>只动物", run.Screen);
            Assert.Equal(1, GameData.unreadCount.animalCount);

            Assert.True(run.Click("确定"));
            Assert.True(run.Click("查看已解救"));
            // Exactly one fetch of the saved list must follow opening it.
            Assert.True(run.RunUntil(() => run.Screen.Contains("已解救的动物") && run.server.RequestsTo("/Animal/GetRescuedAnimal").Count == 1));
            Assert.True(run.RunUntil(() => Object.FindObjectsOfType<UISavedAnimalItem>().Any(item => item.toggle.text == "丹顶鹤")));
            Assert.True(run.Click("动物介绍"));
            Assert.Contains("头顶红色，会跳舞的鸟。", run.Screen);
            // No exception may have been reported to EngineHost during the run.
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void WithNoChancesOrSavedAnimalsTheListsStayShutWithAHint()
    {
        using (var run = new GameRun())
        {
            // Zero for both counts means no chances and nothing saved, so both lists should refuse
            // to open.
            run.server.SetReply("/Animal/GetAnimalNum", "{\"ret\":0,\"msg\":\"\",\"RescuedNum\":0,\"NotRescuedNum\":0}");
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
            run.Load("Animals");
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/Animal/GetAnimalNum").Count == 1 && run.Screen.Contains("还有<color=red>0</color>次解救机会")));
            Assert.True(run.Click("解救动物"));
            Assert.Contains("你还没有解救动物的机会哦", run.Screen);
            Assert.False(Object.FindObjectOfType<UIAnimalsManager>().panel_waitAnimals.view.activeSelf);
            Assert.True(run.Click("确定"));
            Assert.True(run.Click("已解救的动物"));
            Assert.Contains("你还没有解救的动物", run.Screen);
            // With nothing saved, the saved list is never requested.
            Assert.Empty(run.server.RequestsTo("/Animal/GetRescuedAnimal"));
        }
    }

    [Fact]
    public void ArrivingFromTheNewYearPageOpensTheWaitListWithTheTaskHintOnce()
    {
        using (var run = Animals(LevelPage.NewYear))
        {
            Assert.True(Object.FindObjectOfType<UIAnimalsManager>().panel_waitAnimals.view.activeSelf);
            Assert.Contains("选择想要解救的动物，解救动物后，记得分享给好友哦", run.Screen);
            // Cleared after use, so the task hint shows only on this arrival.
            Assert.Equal(LevelPage.None, LevelManager.page);
        }
    }
    [Fact]
    public void CancellingDuringAShakeLeavesTheNextRoundTappable()
    {
        using (var run = Animals())
        {
            Assert.True(run.Click("解救动物"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("小熊猫")));
            Assert.True(run.Click("小熊猫"));
            // Looked up once and reused after reopening, so the test relies on the same view
            // instance serving the next round.
            var saving = Object.FindObjectOfType<UISavingAnimalView>();
            // Tapped, then cancelled with no frames run in between.
            saving.OnPointerDown(null);
            Assert.True(run.Click("取消"));
            Assert.True(run.Click("小熊猫"));
            run.RunUntil(() => false, 0.6f);
            saving.OnPointerDown(null);
            // The first crack showing means the tap after reopening started a fresh round.
            Assert.True(saving.crackList[0].enabled);
        }
    }
}

