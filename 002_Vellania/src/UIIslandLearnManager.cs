/*
 * Shows an island's chapter list and caches the received chapters in the GameData list that
 * matches island.id. It plays a one-time clip once every chapter has progress. Start lets the base
 * class set up first, then reopens the card list of GameData.currentChapter when returning from
 * it, and resets LevelManager.page on every run.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;

public class UIIslandLearnManager : UIChapterListManager
{
    public AudioClip audio_learnEnd;

    protected override void Start()
    {
        base.Start();

        if (LevelManager.page == LevelPage.CardList)
        {
            if (GameData.currentChapter != null)
                OnClickChapterPlay(GameData.currentChapter);
        }
        LevelManager.page = LevelPage.None;
    }

    protected override void OnActionChapterList(Chapter[] chapters)
    {
        // Island types other than these four leave every GameData chapter list untouched, but
        // their chapters are still shown below.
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

        int finishedCount = 0;
        for (int i = 0; i < chapters.Length; i++)
        {
            if (chapters[i].userFinishCardCount > 0)
                finishedCount++;
        }

        // A chapter counts when userFinishCardCount > 0, so counts 2,0,1 give 2 of 3 and no clip.
        // The length check stops an empty array from matching 0 == 0. The archive flag is set
        // before the coroutine starts, so later lists do not replay the clip.
        if (chapters.Length > 0 && chapters.Length == finishedCount && !GameArchive.IsFirstLearnFinished())
        {
            GameArchive.SetFirstLearnFinished(true);
            StartCoroutine(PlayTalk(audio_learnEnd));
        }

    }
}
