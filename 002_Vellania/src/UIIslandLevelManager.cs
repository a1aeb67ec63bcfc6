/*
 * Drives a regular island's chapter screen. It warns about membership time that is running out or
 * has run out, and wires the store panel into crystal and health shortages, the card store and
 * purchases. It also uses LevelManager.page to choose the first view: a chapter report, a
 * chapter's card list or the welcome panel. Chapter lists from the base class are cached in
 * GameData and shown, and purchases change the archived user, which is then saved. Escape closes
 * the first open panel among the animation, the store and the report, in that order, before
 * falling back to the base handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Model;

public class UIIslandLevelManager : UIChapterListManager
{
    public UIChapterReportManager panel_chapterReport;
    public UIStoreManager panel_store;
    public UIPanel2DAnima panel_2dAnima;
    public UIPanelWelcomeIsland panel_welcome;

    protected override void Start()
    {
        base.Start();

        //会员续费 到期提醒
        Model.GameUser user = GameArchive.GetGameUser();
        float vipDays = user.vipDays;
        // Warnings apply only to users who bought membership time. With vipDays ≤ 0, the expired
        // alert keeps appearing while IsVipTimeOverdue is false for this vipTime, and both of its
        // buttons pass that vipTime to SetVipTimeOverdue. With 0 < vipDays ≤ 3, the day count is
        // rounded up, so 1.2 shows as 2.
        if (user.isBuyedVipTime)
        {
            Debug.Log("IsVipTimeOverdue: " + GameArchive.IsVipTimeOverdue(user.vipTime));
            if (vipDays <= 0 && !GameArchive.IsVipTimeOverdue(user.vipTime))
            {
                PublicUIManager.instance.ShowAlert("提示", "您购买的 周卡/月卡 已过期。", true, true, OnVipTimeAlertOK, OnVipTimeAlertBuy, "确定", "前往续费");
            }
            else if (vipDays <= 3 && vipDays > 0)
            {
                if (!GameArchive.IsVipTimeLimitAlert())
                {
                    PublicUIManager.instance.ShowAlert("提示", string.Format("您的 周卡/月卡 还有{0}天过期。", Mathf.CeilToInt(vipDays)), true, false, OnVipTimeLimitAlertOK, OnVipTimeLimitAlertBuy, "确定", "前往续费");
                }
                else if (!GameArchive.IsVipTimeOverdue(user.vipTime))
                {
                    GameArchive.SetVipTimeLimitAlert(false);
                }
            }
        }

        panel_store.onBuyedGoods = OnBuyedGoods;
        panel_store.onBuyedIOSProduct = OnBuyedIOSProduct;
        onLackCrystal = panel_store.OnLackCrystal;
        onLackHealth = panel_store.OnLackHealth;
        panel_chapter.panel_chapterList.island = island;

        panel_cardList.onLackCrystal = panel_store.OnLackCrystal;
        panel_cardList.onLackHealth = panel_store.OnLackHealth;
        panel_cardList.onGotoCardStore = panel_store.ShowCardStore;
        panel_cardList.btn_cardStore.onClick.AddListener(panel_store.ShowCardStore);

        panel_chapterReport.view.onHide = OnCloseReport;
        panel_2dAnima.onClose = panel_chapter.panel_chapterList.GoRightIsland;

        // The page is copied before LevelManager.page is reset below, so OnCloseReport can still
        // tell that this screen opened on a chapter report.
        page = LevelManager.page;
        if (LevelManager.page == LevelPage.ChapterReport)
        {
            LevelManager.page = LevelPage.None;
            if (GameData.currentChapter != null && panel_chapterReport != null)
            {
                panel_chapterReport.ShowReport(island.name, GameData.currentChapter.name, GameData.currentChapter.id);
            }
        }
        else if (LevelManager.page == LevelPage.CardList)
        {
            LevelManager.page = LevelPage.None;
            if (GameData.currentChapter != null)
                OnClickChapterPlay(GameData.currentChapter);
        }
        else
        {
            // Only a plain entry reaches the welcome panel, which shows while the archive marks
            // this island as first entered. Closing the panel clears that mark through
            // OnWelcomePanelClose.
            panel_welcome.SetActive(GameArchive.IsFirstEnterLand(island.id));
            panel_welcome.btn_close.onClick.AddListener(OnWelcomePanelClose);
        }
    }

    void OnVipTimeAlertOK()
    {
        GameArchive.SetVipTimeOverdue(GameArchive.GetGameUser().vipTime);
    }

    void OnVipTimeAlertBuy()
    {
        OnVipTimeAlertOK();
        panel_store.ShowCardStore();
    }

    void OnVipTimeLimitAlertOK()
    {
        GameArchive.SetVipTimeLimitAlert(true);
    }

    void OnVipTimeLimitAlertBuy()
    {
        OnVipTimeLimitAlertOK();
        panel_store.ShowCardStore();
    }

    void OnWelcomePanelClose()
    {
        GameArchive.SetFirstEnterLand(island.id, false);
    }

    void Update()
    {
        // After 300 seconds since waitTime, the idle clip plays and the timer restarts.
        // OnBuyedGoods also resets waitTime, so a purchase postpones the clip.
        if (Time.time - waitTime > 300f)
        {
            waitTime = Time.time;
            StartCoroutine(PlayTalk(audio_wait));
        }
    }

    protected override void OnActionChapterList(Chapter[] chapters)
    {
        switch (island.id)
        {
            case IslandType.Learn:
                GameData.chapterLearnList.Clear();
                GameData.chapterLearnList.AddRange(chapters);
                break;
            case IslandType.Ice:
                GameData.chapterIceList.Clear();
                GameData.chapterIceList.AddRange(chapters);
                break;
            case IslandType.Wood:
                GameData.chapterWoodList.Clear();
                GameData.chapterWoodList.AddRange(chapters);
                break;
            case IslandType.Fire:
                GameData.chapterFireList.Clear();
                GameData.chapterFireList.AddRange(chapters);
                break;
        }

        panel_chapter.panel_chapterList.Show();
        panel_chapter.panel_chapterList.SetData(chapters);
    }

    void OnBuyedGoods(GoodsInfo goods)
    {
        // Membership and health are paid in crystals at the cast goods price, and island is
        // reloaded from the archive after a membership purchase. Crystal and health amounts come
        // from goods.info, which must parse as an integer. Goods types other than these three only
        // save the user and reset waitTime.
        switch (goods.type)
        {
            case GoodsType.Vip:
                GameArchive.GetGameUser().crystal -= (int)goods.price;
                island = GameArchive.GetIsland(island.id);
                break;
            case GoodsType.Health:
                GameArchive.GetGameUser().crystal -= (int)goods.price;
                GameArchive.GetGameUser().HP += Convert.ToInt32(goods.info);
                break;
            case GoodsType.Crystal:
                GameArchive.GetGameUser().crystal += Convert.ToInt32(goods.info);
                break;
        }
        GameArchive.SaveGameUser();
        waitTime = Time.time;
    }

    void OnBuyedIOSProduct(string productId)
    {

        // The crystal count is the fourth dot-separated part of the product id, so "a.b.c.60"
        // gives 60. That part must be an integer for int.Parse.
        int crystal = int.Parse(productId.Split('.')[3]);
        PublicUIManager.instance.ShowAlert(string.Empty, string.Format("恭喜您，获得了{0}个水晶。", crystal), true);
    }

    void OnCloseReport()
    {
        // The animation appears only when the screen opened on a report and GameData marks this
        // island finished. Its onClose, set in Start, moves the chapter list to the next island.
        if (page == LevelPage.ChapterReport && GameData.IslandFinished(island.id))
        {
            panel_2dAnima.Show();
        }
    }

    protected override void OnClickEscape()
    {
        if (panel_2dAnima.activeSelf)
        {
            panel_2dAnima.Close();
        }
        else if (panel_store.activeSelf)
        {
            panel_store.btn_back.onClick.Invoke();
        }
        else if (panel_chapterReport.view.activeSelf)
        {
            panel_chapterReport.view.Hide();
        }
        else
        {
            base.OnClickEscape();
        }
    }
}
