/*
 * Shows a chapter's cards in pages of nine reusable slots and starts a level when a card is
 * chosen. SetModel fetches the chapter's card list from the server only when the chapter changes.
 * The reply sets the page count and fills the visible slots, and the paging buttons, swipe
 * gestures and page control all lead to RefreshPage. Clicking a card sets a busy flag, may first
 * ask whether to spend crystals or visit the card store, and then runs a status check. The reply
 * paths handled here clear the flag, and a successful check stores the user's stats and the card
 * list before loading the level.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UICardListManager : UIPanel
{
    protected Model.Island island;
    public Button btn_back;
    public Text txt_name;
    public UIRecCard prefab;
    public RectTransform cardParent;
    public UIGestureInput gesture_input;
    public List<UIRecCard> listUICard;
    public List<CardBaseInfo> listBaseCard;
    public PageControl pageControl;
    public UIChapterReportManager panel_chapterReport;
    public Button btn_report;
    public Button btn_cardStore;
    public GameObject go_vip;

	public System.Action<string, string> onLackCrystal;
	public System.Action<string, string> onLackHealth;
    public System.Action onGotoCardStore;

    public Button btn_left;

    public Button btn_right;

    public Model.Chapter chapter { get; protected set; }

    /// <summary>
    /// True while a card status check is pending; it blocks further card clicks and page changes.
    /// </summary>
    private bool isCheckState;
    public Model.GameUser gameUser;
    private ActionCardList action_cardList;
    private UIRecCard current;
    private CardBaseInfo selectCard;
    private ActionCheckCardStatus action_checkCardStatus;
    /// <summary>
    /// Start creates exactly this many slots, and RefreshPage indexes them by position within a
    /// page.
    /// </summary>
    private int perPageCardCount = 9;
    /// <summary>
    /// Number of the first locked card found; stays -1 until one is found.
    /// </summary>
    private int currentNumber = -1;

    protected override void Start()
    {
        base.Start();
        gameUser = GameArchive.GetGameUser();
        btn_back.onClick.AddListener(Close);
        // Slots are created once and reused for every page and chapter; each slot reports a click
        // to OnClickCard.
        for (int i = 0; i < perPageCardCount; i++)
        {
            var go_card = Instantiate(prefab);
            go_card.transform.SetParent(cardParent, false);
            listUICard.Add(go_card);
            go_card.onClickCard = OnClickCard;
        }
        if (btn_report)
        {
            btn_report.onClick.AddListener(ShowReport);
        }
        if (gesture_input)
        {
            gesture_input.onLeft += NextPage;
            gesture_input.onRight += PrevPage;
        }
        btn_left.onClick.AddListener(PrevPage);
        btn_right.onClick.AddListener(NextPage);
    }

    protected override void OnEnable()
    {
        // Re-enabling clears any leftover busy flag and returns to the first page.
        isCheckState = false;
        pageControl.SetPage(0);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (btn_report != null && btn_report.gameObject.activeSelf)
        {
            btn_report.gameObject.SetActive(false);
        }
        btn_left.Hide();
        btn_right.Hide();
    }

    //显示存码
    private void ShowReport()
    {
        if (panel_chapterReport != null)
        {
            panel_chapterReport.ShowReport(island.name, this.chapter.name, this.chapter.id);
        }
    }

    //用于控制换页按钮显示与否,当之后没有其他卡片时关闭
    private void SetLeftRightButtonDisplayStatus()
    {
        // Example: with three pages, page 0 shows only the right button, page 1 shows both, and
        // page 2 shows only the left.
        if (pageControl.pageCount > 1)
        {
            btn_left.SetActive(pageControl.currentPage > 0);
            btn_right.SetActive(pageControl.currentPage < pageControl.pageCount - 1);
        }
        else
        {
            btn_left.Hide();
            btn_right.Hide();
        }
    }

    protected virtual void OnActionCardList(List<CardBaseInfo> baseCards)
    {
        listBaseCard = baseCards;
        // This is a ceiling division. 20 cards give 20 / 9 = 2, plus 1 for the remainder of 2, so
        // 3 pages; 18 cards give exactly 2; an empty list gives 0.
        pageControl.pageCount = listBaseCard.Count / perPageCardCount + (listBaseCard.Count % perPageCardCount == 0 ? 0 : 1);
        pageControl.SetActive(pageControl.pageCount > 1);
        RefreshPage();
    }

    public void NextPage()
    {
        if (!isCheckState && pageControl.Next())
        {
            RefreshPage();
        }
    }

    public void PrevPage()
    {
        if (!isCheckState && pageControl.Prev())
        {
            RefreshPage();
        }
    }

    /// <summary>
    /// 设置 运用到SetChapter 相同就不执行一些操作
    /// </summary>
    /// <param name="island">岛</param>
    /// <param name="chapter">章</param>
    public void SetModel(Model.Island island, Model.Chapter chapter)
    {
        // When the chapter is unchanged, the cached listBaseCard is reused instead of being
        // requested again.
        bool isGetCardList = this.chapter != chapter;
        if (isGetCardList)
        {
            this.chapter = chapter;
        }
        Debug.Log("UICardListManager.SetModel:" + isGetCardList);
        SetChapter(island, chapter.id, chapter.name, isGetCardList);
    }

    protected void SetChapter(Model.Island island, int id, string name, bool isGetCardList)
    {
        this.island = island;
        isCheckState = false;
        current = null;
        // Slots are hidden until the server reply fills them.
        if (isGetCardList)
        {
            pageControl.Hide();
            if (txt_name != null)
            {
                txt_name.text = name;
            }
            for (int i = 0; i < listUICard.Count; i++)
            {
                listUICard[i].SetActive(false);
            }
            RequestActionCardList(id);
        }
        else
        {
            if (this.pageControl.pageCount > 1)
            {
                this.pageControl.flagGroup.SetAllTogglesOff();   //强制把当前按钮设为Off,不然会导致不执行换页刷新数据
                this.pageControl.SetPage(0);
                this.pageControl.Show();
                RefreshPage();
            }
            else
            {
                this.pageControl.Hide();
            }
        }
        if (go_vip != null)
        {
            go_vip.SetActive(island.isBuyed);
        }
        if (btn_cardStore != null)
        {
            btn_cardStore.gameObject.SetActive(!island.isBuyed);
        }
        if (btn_report != null)
        {
            // Uses the stored chapter, not the id passed in, to decide whether the report button
            // is shown.
            btn_report.gameObject.SetActive(chapter.IsFinished());
        }
    }

    protected void RequestActionCardList(int id)
    {
        // The action is created once and its callbacks are wired on first use; each later call
        // only sets the chapter id and runs it again.
        if (action_cardList == null)
        {
            action_cardList = new ActionCardList();
            action_cardList.onReceive = OnActionCardList;
            action_cardList.onError = PublicUIManager.instance.OnActionError;
            action_cardList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_cardList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }
        action_cardList.SetParameter(id);
        action_cardList.Run();
    }

    private void RefreshPage()
    {
        // Example: page 1 covers cards 9 to 17 in slots 0 to 8. With 12 cards, slots 3 to 8 are
        // hidden.
        int index = pageControl.currentPage * perPageCardCount;
        int count = index + perPageCardCount;
        int slot;
        UIRecCard uiCard;
        for (int i = index; i < count; i++)
        {
            slot = i - index;
            if (i < listBaseCard.Count)
            {
                uiCard = listUICard[slot];
                uiCard.SetActive(true);
                uiCard.SetModel(island, listBaseCard[i]);

                // Outside the Learn island, the first slot whose button is not interactable is
                // remembered, but only while none is remembered yet; SetChapter is the only place
                // that clears it.
                if (island.id != IslandType.Learn && !uiCard.btn_card.interactable && current == null)
                {
                    current = uiCard;
                    currentNumber = current.baseCard.number;
                }
            }
            else
            {
                listUICard[slot].SetActive(false);
            }
        }
        // Because slots are reused across pages, the remembered slot is unlocked only while it
        // still shows the card whose number was recorded.
        if ((current != null) && (currentNumber == current.baseCard.number))
        {
            current.SetUnlock(true);
        }
        SetLeftRightButtonDisplayStatus();
    }

    private void OnClickCard(CardBaseInfo card)
    {
        Debug.Log("UICardListManager.OnClickCard.id:" + card.id + "  isCheckState:" + isCheckState);
        if (isCheckState)
        {
            return;
        }
        // The flag is set before any request, so repeated taps are ignored until a reply arrives.
        isCheckState = true;
        selectCard = card;
        Debug.Log("selectCard.isBuyed=" + selectCard.isBuyed + "  selectCard.price=" + selectCard.price + "  selectCard.hp=" + selectCard.hp);
        //第一次会员期用户不提示
        if (GameArchive.GetGameUser().vipDays <= 0 && !GameArchive.GetIsland(island.id).isBuyed && selectCard.price > 0 && !selectCard.isBuyed && GameArchive.IsVipTimeOverduedBuyAlert())
        {
            PublicUIManager.instance.ShowAlert("提示", string.Format("您需要消耗{0}个水晶或购买卡包后方可继续闯关。", selectCard.price), true, true, CheckSelectCardStatus, OnGotoCardStore, "确定", "购买卡包");
        }
        else
        {
            RequestActionCheckCardStatus(selectCard);
        }
    }

    private void CheckSelectCardStatus()
    {
        GameArchive.SetVipTimeOverduedBuyAlert(false);
        RequestActionCheckCardStatus(selectCard);
    }

    void OnGotoCardStore()
    {
        // Going to the store ends the pending choice without a check, so the busy flag is cleared
        // here.
        isCheckState = false;
        GameArchive.SetVipTimeOverduedBuyAlert(false);
        if (onGotoCardStore != null)
        {
            onGotoCardStore();
        }
    }

    private void RequestActionCheckCardStatus(Model.CardBaseInfo card)
    {
        if (action_checkCardStatus == null)
        {
            // The error, lack-crystal, lack-health and receive handlers all clear isCheckState.
            // The force-upgrade and not-login callbacks go to the shared handlers instead.
            action_checkCardStatus = new ActionCheckCardStatus();
            action_checkCardStatus.onError = OnActionCheckCardStatusError;
            action_checkCardStatus.onLackCrystal = OnLackCrystal;
            action_checkCardStatus.onLackHelath = OnLackHelath;
            action_checkCardStatus.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_checkCardStatus.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_checkCardStatus.onReceive = OnCheckCardStatus;
        }
        action_checkCardStatus.SetParameter(card.id);
        action_checkCardStatus.Run();
    }
    void OnLackCrystal(string title, string msg)
    {
        // Clears the busy flag before passing the message on to the listener, if one is set.
        isCheckState = false;
        if (onLackCrystal != null)
        {
            onLackCrystal(title, msg);
        }
    }
    void OnLackHelath(string title, string msg)
    {
        isCheckState = false;
        if (onLackHealth != null)
        {
            onLackHealth(title, msg);
        }
    }
    private void OnCheckCardStatus(int hp, int crystalNum, int crystalPrice, int hpPrice)
    {
        // Server values replace the archived hp and crystal count, and the user is saved before
        // the level loads.
        GameArchive.GetGameUser().HP = hp;
        GameArchive.GetGameUser().crystal = crystalNum;
        GameArchive.SaveGameUser(null);
        GameData.currentChapter = this.chapter;
        GameData.cardList = listBaseCard;
        isCheckState = false;
        // The selected card carries the returned crystal and hp prices into the loading step.
        selectCard.price = crystalPrice;
        selectCard.hp = hpPrice;
        LevelManager.GotoLoading(selectCard);
    }

    private void OnActionCheckCardStatusError(string title, string msg)
    {
        PublicUIManager.instance.OnActionError(title, msg);
        isCheckState = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Both actions are created only on their first request, so RemoveAllAction is called only
        // on those that exist.
        if (action_cardList != null)
        {
            action_cardList.RemoveAllAction();
        }
        if (action_checkCardStatus != null)
        {
            action_checkCardStatus.RemoveAllAction();
        }
    }
}
