/*
 * Loads the cards of the new-year event level stored in the archive before handing over to the
 * base card loader. Start requests the level's card list when it is not loaded yet. Otherwise it
 * runs the base loader on the cached cards, or resets the level to a default and retries when
 * nothing is cached. A received list is cached, its first card becomes the loaded card, and that
 * card's status is checked through the base class. Error alerts offer a retry or a return to the
 * event page.
 */
using Model;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 2017新年版，只有闯年关
/// </summary>
public class UILoading2017NewYear : UICardLoadManager
{
    ActionEventCardList action_eventCardList;

    protected override void Awake()
    {
        base.Awake();
        SetOnActionCheckCardStatusError(OnCheckCardStatusError);
    }

    protected override void Start()
    {
        isLoadCard = GameArchive.Get2017NewYearLevel().isLoadCard;
        int level = GameArchive.Get2017NewYearLevel().chapterId;

        if (!isLoadCard && level > 0)
        {
            GameData.currentIsland = IslandType.NewYear;
            RequestActionEventCardList(level);
        }
        else if (GameData.cardList == null || GameData.cardList.Count == 0 || GameData.loadedCard == null)
        {
            Debug.Log("CardIds为空，且GameData.cardList无数据或者GameData.loadedCard=null");
            // The new level has chapterId 2, so the recursive Start takes the request branch as
            // long as the stored level's isLoadCard is false.
            GameArchive.Set2017NewYearLevel(new ChapterEvent { chapterId = 2, chapterName = "我猜我猜我猜猜猜" });
            Start();
        }
        else
        {
            GameData.currentIsland = IslandType.NewYear;
            base.Start();
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// 根据卡组Id、对应的难度系数获取题卡列表
    /// </summary>
    void RequestActionEventCardList(int level)
    {
        // The action is created and wired only once, then reused with a new level on each request.
        // OnDestroy calls RemoveAllAction on it.
        if (action_eventCardList == null)
        {
            action_eventCardList = new ActionEventCardList();
            action_eventCardList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_eventCardList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_eventCardList.onError = OnActionEventCardListError;
            action_eventCardList.onReceive = OnActionEventCardList;
        }

        action_eventCardList.SetParameter(level);
        action_eventCardList.Run();
    }
    void OnActionEventCardList(List<Model.CardBaseInfo> listBaseCard)
    {
        GameData.cardList = listBaseCard;
        // The level is marked loaded as soon as any list arrives, including an empty one.
        GameArchive.Get2017NewYearLevel().isLoadCard = true;
        if (GameData.loadedCard == null)
            GameData.loadedCard = new CardDetail();

        // With no cards, the alert's first button returns to the event page. Otherwise the first
        // card is checked, and a failed check can be retried through OnCheckCardStatusError.
        if (listBaseCard.Count == 0)
            PublicUIManager.instance.ShowAlert(string.Empty,
                string.Format("第{0}关 {1}，还没有题卡。", GameArchive.Get2017NewYearLevel().chapterId, GameArchive.Get2017NewYearLevel().chapterName),
                true, false, GoBack, null, "返回闯年关", "取消");
        else
        {
            GameData.loadedCard.baseInfo = listBaseCard[0];
            ReCheckCardStatus();
        }
    }

    void OnActionEventCardListError(string title, string msg)
    {
        // Retry reruns Start, which requests the list again while the stored level is still marked
        // unloaded.
        PublicUIManager.instance.ShowAlert(title, msg, true, true, Start, GoBack, " 重新加载 ", "返回闯年关");
    }

    protected override void GoBack()
    {
        LevelManager.BackToNewYearEvent();
    }

    void OnCheckCardStatusError(string title, string msg)
    {
        PublicUIManager.instance.ShowAlert(title, msg, true, true, ReCheckCardStatus, GoBack, " 重新加载 ", "返回闯年关");
    }

    void ReCheckCardStatus()
    {
        RequestActionCheckCardStatus(GameData.loadedCard.baseInfo);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_eventCardList != null)
            action_eventCardList.RemoveAllAction();
    }
}
