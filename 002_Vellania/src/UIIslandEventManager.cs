/*
 * Runs the chapter-event screen by turning the stored GameData.eventChapter into the inherited
 * chapter and island models, then asking the base card-list manager to load that chapter's cards.
 * Start registers the escape handler and points the back button at the news page. When the screen
 * is reached from a chapter report, Start shows a completion alert once. OnActionCardList marks
 * the event as loaded and derives the chapter's progress from card points, and OnDestroy removes
 * the escape handler that Start added.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;
using System.Linq;
using System;

using Model;

public class UIIslandEventManager : UICardListManager
{
    Model.ChapterEvent chapterEvent;

    protected override void Start()
    {
        base.Start();
        PublicUIManager.instance.onClickEscape += OnClickEscape;

        GameData.currentIsland = IslandType.Event;
        // Dropping the button's existing listeners means a click, including one forwarded by
        // escape, only calls OnClickBack.
        btn_back.onClick.RemoveAllListeners();
        btn_back.onClick.AddListener(OnClickBack);

        if (LevelManager.page == LevelPage.ChapterReport)
        {
            // The page is cleared before the alert, so a later Start sees LevelPage.None and the
            // completion message appears only once.
            LevelManager.page = LevelPage.None;
            if (GameData.currentChapter != null)
            {
                PublicUIManager.instance.ShowAlert(string.Empty, "恭喜你完成了\n" + GameData.currentChapter.name, true);
            }
        }

        SetModel(GameData.currentIsland, GameData.eventChapter);
    }

    void OnClickBack()
    {
        LevelManager.GotoNews();
    }

    public void SetModel(IslandType islandType, Model.ChapterEvent chapterEvent)
    {
        this.chapterEvent = chapterEvent;

        if (chapter == null)
            chapter = new Model.Chapter();
        chapter.id = chapterEvent.chapterId;
        chapter.name = chapterEvent.chapterName;
        chapter.islandId = islandType;

        if (island == null)
            island = new Model.Island();
        island.id = islandType;

        SetChapter(island, chapterEvent.chapterId, chapterEvent.chapterName, true);
    }

    protected override void OnActionCardList(List<CardBaseInfo> baseCards)
    {
        base.OnActionCardList(baseCards);

        chapterEvent.isLoadCard = true;
        chapter.cardCount = baseCards.Count;

        // A card counts as finished when its point is positive. For example, points 0,2,0,1,3 give
        // 3 of 5, so isHistoryFinished is false. An empty list gives 0 == 0 and marks the chapter
        // finished.
        chapter.userFinishCardCount = baseCards.Where(x => x.point > 0).Count();
        chapter.isHistoryFinished = chapter.userFinishCardCount == chapter.cardCount;
    }

    void OnClickEscape()
    {
        btn_back.onClick.Invoke();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
    }
}
