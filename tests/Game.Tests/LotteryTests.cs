/*
 * Tests the lottery scene. Lottery(freeSpins, crystals) saves a user holding that many crystals,
 * serves a LotteryInfo reply built from Info, loads the scene and waits for the spin count text.
 * Each spin's outcome is set by formatting Result with a prize amount, a prize type and a done
 * count, so the test chooses what comes back. Tests tap 抽奖 and check the message, the crystals or
 * health credited, the refusals when spins or crystals run out, and the buttons that lead to the
 * store or the Animals scene. One test starts from Logo with the reply book and also checks where
 * the wheel stopped.
 */
using System.IO;
using System.Linq;
using Model;
using UnityEngine;
using Xunit;

public class LotteryTests
{
    /// <summary>
    /// A format template, so the literal braces are doubled and {0} is the number of free spins.
    /// crystalNumTwo 10 is the cost the paid-spin prompt quotes, and maxNum 5 is the daily limit
    /// the refusal quotes.
    /// </summary>
    const string Info = "{{\"ret\":0,\"msg\":\"\",\"havelotteryNum\":{0},\"crystalNumOne\":0,\"crystalNumTwo\":10,\"maxNum\":5,\"doneNum\":0,\"LotteryList\":[{{\"percent\":50,\"powerNum\":0,\"conditiontype\":0}},{{\"percent\":30,\"powerNum\":5,\"conditiontype\":4}},{{\"percent\":20,\"powerNum\":1,\"conditiontype\":1}}]}}";
    /// <summary>
    /// {0} is the prize amount, {1} the prize type as its LotteryType number and {2} the spins done
    /// today out of maxNum 5.
    /// </summary>
    const string Result = "{{\"ret\":0,\"msg\":\"\",\"powerNum\":{0},\"conditiontype\":{1},\"maxNum\":5,\"doneNum\":{2}}}";

    /// <summary>A logged-in player with that many crystals on the lottery, its prizes loaded.</summary>
    static GameRun Lottery(int freeSpins, int crystals)
    {
        var run = new GameRun();
        GameArchive.SetFirstInstal(false);
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
        // The crystal count is set on the game user and saved before the scene loads, so the scene
        // starts with that count.
        GameArchive.GetGameUser().crystal = crystals;
        GameArchive.SaveGameUser();
        run.server.SetReply("/Lottery/LotteryInfo", string.Format(Info, freeSpins));
        run.Load("Lottery");
        // The count text fills once the info reply is applied, which means the scene is ready to
        // spin.
        Assert.True(run.RunUntil(() => Object.FindObjectOfType<UIPanelLottery>().txt_count.text.Length > 0));
        return run;
    }

    [Fact]
    public void ASpinFromTheMainMenuLandsOnThePrizeTheServerDrewAndCreditsIt()
    {
        using (var run = new GameRun())
        {
            run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            GameArchive.SetFirstInstal(false);
            GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5 });
            run.Load("Logo");
            Assert.True(run.RunUntil(() => run.Scene == "StartMenu" && run.Screen.Contains("抽奖")));
            Assert.True(run.Click("抽奖"));
            Assert.True(run.RunUntilScene("Lottery", 1));
            var lottery = Object.FindObjectOfType<UIPanelLottery>();
            Assert.True(run.RunUntil(() => lottery.txt_count.text.Length > 0));
            Assert.Contains("您有<color=red> 2 </color>次免费抽奖机会", run.Screen);
            // The six prizes fill the eight slots, the likeliest (nothing) twice.
            Assert.All(lottery.items, item => Assert.NotNull(item.model));
            Assert.Equal(2, lottery.items.Count(item => item.model.type == LotteryType.None));
            int crystals = GameArchive.GetGameUser().crystal;

            Assert.True(run.Click("抽奖"));
            // The served result is 20 crystals. The test checks its message, the crystals credited
            // and the one free spin left.
            Assert.True(run.RunUntil(() => run.Screen.Contains("恭喜您，获得了<color=red> 20 </color>个水晶。")));
            Assert.Equal("POST", run.server.RequestsTo("/Lottery/LotteryResult").Single().Method);
            Assert.Equal(crystals + 20, GameArchive.GetGameUser().crystal);
            Assert.Contains("您有<color=red> 1 </color>次免费抽奖机会", run.Screen);
            // The wheel stopped at the slot of 20 crystals.
            float angle = (lottery.lotteryPanel.localEulerAngles.z % 360f + 360f) % 360f;
            // The eight slots sit 45 degrees apart, so the angle rounds to a slot index: 270 gives
            // 6, and an angle near 360 rounds to 8, which % 8 wraps to 0.
            UILotteryItem slot = lottery.items[Mathf.RoundToInt(angle / 45f) % 8];
            Assert.Equal(LotteryType.Crystal, slot.model.type);
            Assert.Equal(20, slot.model.prizeNum);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void TheDaysLastSpinGivesHealthThenTheNextIsRefused()
    {
        using (var run = Lottery(1, 0))
        {
            // One free spin is left and the reply gives 5 health with doneNum 5, which reaches
            // maxNum.
            run.server.SetReply("/Lottery/LotteryResult", string.Format(Result, 5, (int)LotteryType.Health, 5));
            int hp = GameArchive.GetGameUser().HP;
            Assert.True(run.Click("抽奖"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("恭喜您，获得了<color=red> 5 </color>点体力。")));
            Assert.Equal(hp + 5, GameArchive.GetGameUser().HP);
            Assert.Contains("您已经没有免费抽奖机会了", run.Screen);
            Assert.True(run.Click("确定"));

            // The next tap is refused without a server call: the limit message shows and the
            // result request is still single.
            Assert.True(run.Click("抽奖"));
            Assert.Contains("每日限抽5次呦，明天再来玩吧。", run.Screen);
            Assert.Single(run.server.RequestsTo("/Lottery/LotteryResult"));
        }
    }

    [Fact]
    public void WithoutFreeSpinsASpinCostsCrystalsAfterConfirmingAndShortCrystalsAreRefused()
    {
        using (var run = Lottery(0, 5))
        {
            Assert.True(run.Click("抽奖"));
            // No free spins and 5 crystals, fewer than the 10 a spin costs: the tap shows the
            // shortage alert and sends no result request.
            Assert.True(run.RunUntil(() => run.Screen.Contains("您的水晶不足，先去购买水晶吧。")));
            Assert.Contains("购买水晶", run.Screen);
            Assert.Empty(run.server.RequestsTo("/Lottery/LotteryResult"));
            Assert.True(run.Click("取消"));

            // 12 crystals cover one paid spin; once 好 confirms it, the 10 are taken and 2 remain.
            GameArchive.GetGameUser().crystal = 12;
            run.server.SetReply("/Lottery/LotteryResult", string.Format(Result, 0, (int)LotteryType.None, 1));
            Assert.True(run.Click("抽奖"));
            Assert.Contains("您已经没有免费抽奖机会了, 是否消耗10个水晶继续抽奖？", run.Screen);
            Assert.True(run.Click("好"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("很遗憾，您未能中奖")));
            Assert.Equal(2, GameArchive.GetGameUser().crystal);
        }
    }

    [Fact]
    public void ShortOfCrystalsTheAlertOpensTheCrystalStore()
    {
        using (var run = Lottery(0, 5))
        {
            // The reply book is loaded after the scene, so the store the alert opens is served
            // from it; the test waits for its x 60 text.
            run.server.LoadBook(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
            Assert.True(run.Click("抽奖"));
            Assert.True(run.Click("购买水晶"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("x 60")));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AMonsterPrizePlaysItsAnimationBeforeItsMessage()
    {
        using (var run = Lottery(1, 0))
        {
            run.server.SetReply("/Lottery/LotteryResult", string.Format(Result, 2, (int)LotteryType.Monster, 1));
            var lottery = Object.FindObjectOfType<UIPanelLottery>();
            Assert.True(run.Click("抽奖"));
            // The monster animation shows first while the alert stays hidden, and it is hidden
            // again once the message appears.
            Assert.True(run.RunUntil(() => lottery.panel_2dAnima.activeSelf));
            Assert.False(lottery.panel_alert.activeSelf);
            Assert.True(run.RunUntil(() => run.Screen.Contains("很不幸，您释放出来<color=red> 2 </color>只妖怪，并被它们揍了一顿。")));
            Assert.False(lottery.panel_2dAnima.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ARescueChancePrizeOffersToGoRescueAtOnce()
    {
        using (var run = Lottery(1, 0))
        {
            run.server.SetReply("/Lottery/LotteryResult", string.Format(Result, 1, (int)LotteryType.Animal, 1));
            Assert.True(run.Click("抽奖"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("恭喜您，获得了<color=red> 1 </color>次解救动物机会。")));
            // The rescue button on the prize alert opens the Animals scene.
            Assert.True(run.Click("马上解救"));
            Assert.True(run.RunUntilScene("Animals", 1));
        }
    }
}
