/*
 * Plays through the store flows on the wood island: buying health, buying the island card, and
 * paying for crystals through a WeChat payment stub. WoodIsland builds a logged-in run with 20
 * crystals and 5 health and opens the island. CheckCard and PayPanel then walk to the shortage
 * prompt and to the pay panel, with the server's card-check reply set just before the card is
 * tapped. Each test checks the store requests and their goods ids, the crystals and health saved
 * in the archive and in PlayerPrefs, and which messages reached the screen. The payment stub is
 * replaced for each run, and tests switch it on or set its answer before tapping a price.
 */
using System.Linq;
using Model;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// A logged-in player (20 crystals, 5 health) who has studied the learn island, on the wood
    /// island, the start program's reply book served.
    /// </summary>
    static GameRun WoodIsland(bool verified = true)
    {
        var run = new GameRun();
        // A fresh payment stub for each run, so a pay-support flag or answer set by an earlier
        // test does not carry over.
        WeChatPayUnity.instance = new WeChatPayUnity();
        run.server.LoadBook(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "replies.json"));
        // This home-tips reply marks the learn island as studied. The wait below holds the run
        // until the start menu has applied it, and only then is the wood island tapped.
        run.server.SetReply("/User/HomeTips", "{\"ret\":0,\"msg\":\"\",\"IsStudy\":true,\"Version\":\"1.0.0\"}");
        // Loading is registered as an empty scene.
        EngineHost.Scenes["Loading"] = () => { };
        GameArchive.SetFirstInstal(false);
        // The credential number decides the verified case; an empty one marks the player as
        // unverified for the real-name test.
        GameArchive.SaveUser(new User { id = "10001", nickname = "小明", age = 5, credentialNumber = verified ? "110101201801010011" : "" });
        // 20 crystals and 5 health are the starting numbers that the amounts below are traced
        // from.
        GameArchive.SaveGameUser(new GameUser { crystal = 20, HP = 5 });
        run.Load("StartMenu");
        Assert.True(run.RunUntil(() => GameData.unreadCount != null && GameData.unreadCount.isLearn));
        Assert.True(run.Click("木妖岛"));
        Assert.True(run.RunUntil(() => run.Scene == "Island" && run.Screen.Contains("木妖岛 第一章")));
        return run;
    }

    /// <summary>The first chapter's cards, then a card whose check the server answers with this reply.</summary>
    static void CheckCard(GameRun run, string reply, string shown)
    {
        Assert.True(run.Click("开始"));
        Assert.True(run.RunUntil(() => run.Screen.Contains("分一分")));
        // The reply is set after the chapter opens and before the card is tapped, so it answers
        // this card check.
        run.server.SetReply("/Card/CheckCardStatus", reply);
        Assert.True(run.Click("分一分"));
        Assert.True(run.RunUntil(() => run.Screen.Contains(shown)));
    }

    [Fact]
    public void TheWoodIslandListsItsChapters()
    {
        using (var run = WoodIsland())
        {
            Assert.Equal(IslandType.Wood, GameData.currentIsland);
            var list = Object.FindObjectOfType<UIPanelChapterList>();
            // The chapter panel holds the wood chapters 601 and 602, and a chapter-list request
            // for island 6 was made.
            Assert.Equal(new[] { 601, 602 }, list.data.Select(c => c.id));
            Assert.Equal(2, GameData.chapterWoodList.Count);
            Assert.Contains(run.server.RequestsTo("/Card/ChapterList"), r => r.Query["islandID"] == "6");
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ShortOfHealthThePlayerBuysHealthWithCrystals()
    {
        using (var run = WoodIsland())
        {
            // Return code 9 on the card check leads to the health prompt.
            CheckCard(run, "{\"ret\":9,\"msg\":\"体力不足\"}", "购买体力");
            Assert.True(run.Click("购买体力"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("x10")));
            // Picks the 5-health item. The exchange sends goods id 31 and takes health from 5 to
            // 10 and crystals from 20 to 10.
            Assert.True(run.Click("x5"));
            Assert.Contains("5点体力", run.Screen);
            Assert.True(run.Click("兑换"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("兑换成功")));
            Assert.Equal("31", run.server.RequestsTo("/Store/BuyHealth")[0].Form["goodsId"]);
            Assert.Equal(10, GameArchive.GetGameUser().HP);
            Assert.Equal(10, GameArchive.GetGameUser().crystal);
            // Kept for the next start.
            Assert.Contains("\"HP\":10", PlayerPrefs.GetString("PlayerInfo"));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void TheCardStoreSellsTheIslandCardForCrystals()
    {
        using (var run = WoodIsland())
        {
            // The island card is not owned before the purchase.
            Assert.False(GameArchive.GetIsland(IslandType.Wood).isBuyed);
            Assert.True(run.Click("开始"));
            Assert.True(run.Click("购买岛主卡"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("冰妖岛岛主卡")));
            Assert.True(run.Click("木妖岛岛主卡"));
            Assert.True(run.Click("兑换"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("木妖岛的章节都已开放")));
            // Goods id 41 is sent for the wood island card. After the purchase the user is fetched
            // again, once, and the island is marked as bought.
            Assert.Equal("41", run.server.RequestsTo("/Store/BuyCard")[0].Form["goodsId"]);
            Assert.Single(run.server.RequestsTo("/User/Me"));
            Assert.True(GameArchive.GetIsland(IslandType.Wood).isBuyed);
            Assert.Contains("已购买", run.Screen);
            Assert.Empty(EngineHost.Exceptions);

            // A card already owned is not sold again.
            Assert.True(run.Click("确定"));
            Assert.True(run.Click("木妖岛岛主卡"));
            Assert.Contains("您已拥有此岛主卡", run.Screen);
            // The second tap shows the already-owned notice and makes no second purchase request.
            Assert.Single(run.server.RequestsTo("/Store/BuyCard"));
        }
    }

    /// <summary>Short of crystals, the crystal tab; a crystal product's pay panel.</summary>
    static void PayPanel(GameRun run)
    {
        // Return code 8 on the card check leads to the crystal prompt. The crystal tab counts as
        // open once its 300 item shows, and then the 60-crystal item is picked.
        CheckCard(run, "{\"ret\":8,\"msg\":\"水晶不足\"}", "购买水晶");
        Assert.True(run.Click("购买水晶"));
        Assert.True(run.RunUntil(() => run.Screen.Contains("x 300")));
        Assert.True(run.Click("x 60"));
        Assert.Contains("60个水晶", run.Screen);
    }

    [Fact]
    public void WithoutWeChatOrUnpaidNoCrystalsAreCredited()
    {
        using (var run = WoodIsland())
        {
            PayPanel(run);
            // Without pay support, the price tap only shows the not-installed notice and no order
            // is made.
            Assert.True(run.Click("¥ 6.00"));
            Assert.Contains("您没有安装微信", run.Screen);
            Assert.Empty(run.server.RequestsTo("/Store/BuyCrystal"));

            // WeChat installed: the order is made and paid for in WeChat, which answers unpaid.
            WeChatPayUnity.instance.paySupported = true;
            Assert.True(run.Click("确定"));
            Assert.True(run.Click("¥ 6.00"));
            // The stub's answer is left at its default, and the game shows the cancelled-payment
            // message. The order is made with goods id 21 and the prepay id from the reply reaches
            // the stub, but no receipt check follows and crystals stay at 20.
            Assert.True(run.RunUntil(() => run.Screen.Contains("您已取消支付")));
            var order = run.server.RequestsTo("/Store/BuyCrystal")[0];
            Assert.Equal("21", order.Form["goodsId"]);
            Assert.Equal("wx201612130001", WeChatPayUnity.instance.lastPrepayId);
            Assert.Empty(run.server.RequestsTo("/Store/VerifyReceiptWeChatPay"));
            Assert.Equal(20, GameArchive.GetGameUser().crystal);
        }
    }

    [Fact]
    public void APaidOrderIsVerifiedAndItsCrystalsCredited()
    {
        using (var run = WoodIsland())
        {
            PayPanel(run);
            WeChatPayUnity.instance.paySupported = true;
            // With a successful answer, the order number is verified with the server and 60
            // crystals are added, 20 + 60 = 80, then saved to PlayerPrefs.
            WeChatPayUnity.instance.answer = WeChatPayStatus.Success;
            Assert.True(run.Click("¥ 6.00"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("恭喜您，获得了60个水晶。")));
            Assert.Equal("P202612130001", run.server.RequestsTo("/Store/VerifyReceiptWeChatPay")[0].Form["orderNum"]);
            Assert.Equal(80, GameArchive.GetGameUser().crystal);
            Assert.Contains("\"crystal\":80", PlayerPrefs.GetString("PlayerInfo"));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AnUnverifiedPlayerIsSentToTheRealNameCheck()
    {
        using (var run = WoodIsland(verified: false))
        {
            PayPanel(run);
            WeChatPayUnity.instance.paySupported = true;
            // With no credential number, the price tap stops at the real-name notice before any
            // order is made.
            Assert.True(run.Click("¥ 6.00"));
            Assert.Contains("必须实名认证后", run.Screen);
            Assert.Empty(run.server.RequestsTo("/Store/BuyCrystal"));
        }
    }

    [Fact]
    public void HealthShortOfCrystalsLeadsToTheCrystalTab()
    {
        using (var run = WoodIsland())
        {
            // This time, buying health is answered with a crystal shortage.
            run.server.SetReply("/Store/BuyHealth", "{\"ret\":8,\"msg\":\"水晶不足，请先购买水晶\"}");
            CheckCard(run, "{\"ret\":9,\"msg\":\"体力不足\"}", "购买体力");
            Assert.True(run.Click("购买体力"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("x10")));
            // Switching to the card tab and back before buying checks that the shortage message is
            // logged once, not once for each tab shown.
            Assert.True(run.Click("岛主卡"));
            Assert.True(run.Click("体力"));
            Assert.True(run.Click("x10"));
            Assert.True(run.Click("兑换"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("水晶不足，请先购买水晶")));
            Assert.DoesNotContain("10点体力", run.Screen);
            // Once, though the card tab too has been shown.
            Assert.Single(EngineHost.Log, line => line.EndsWith("水晶不足，请先购买水晶"));
            // The failed exchange leaves health at 5.
            Assert.Equal(5, GameArchive.GetGameUser().HP);
            Assert.True(run.Click("购买水晶"));
            Assert.True(run.RunUntil(() => run.Screen.Contains("x 60")));
            // The crystal button switches to the crystal tab, so the health items are no longer
            // shown.
            Assert.DoesNotContain("x10", run.Screen);
        }
    }

    [Fact]
    public void APayPanelGivenOnlyGoodsOrdersThoseGoods()
    {
        using (var run = WoodIsland())
        {
            WeChatPayUnity.instance.paySupported = true;
            // The pay panel is reached directly through the island's store, without going through
            // the shortage prompts.
            UIStoreManager store = Object.FindObjectOfType<UIIslandLevelManager>().panel_store;
            store.ShowCrystalStore();
            // One frame lets the crystal store set up before its pay panel is used.
            EngineHost.Step();
            UIStorePayViewController pay = store.panel_iosStore.panel_pay;
            // Goods are given with a null second argument, and the order must use these goods' id,
            // 77.
            pay.SetGoodsInfo(new GoodsInfo { id = 77, type = GoodsType.Crystal, price = 6, info = "60", description = "60个水晶" }, null);
            pay.payView.Show();
            Assert.True(run.Click("¥ 6.00"));
            Assert.True(run.RunUntil(() => run.server.RequestsTo("/Store/BuyCrystal").Count == 1));
            Assert.Equal("77", run.server.RequestsTo("/Store/BuyCrystal")[0].Form["goodsId"]);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
