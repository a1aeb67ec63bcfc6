using System;
using System.Collections;
using UnityEngine;
using Model;

/// <summary>
/// An island's chapter screen (base of the learn and level islands): the island is the one
/// LevelManager went to (GameData.currentIsland). Its chapters show from the local database at
/// once, then from the server; a chapter's play button opens its card list, its info button the
/// chapter's description, which marks the chapter read (on the learn island, a chapter plays once
/// it is read). Escape steps back from the card list or the description, then leaves to the start
/// menu.
/// </summary>
public class UIChapterListManager : MonoBehaviour
{
    public UIPanelChapter panel_chapter;
    public UICardListManager panel_cardList;
    public AudioClip audio_wait;

    public Action<string, string> onLackCrystal;
    public Action<string, string> onLackHealth;

    protected Island island;
    protected float waitTime;
    /// <summary>
    /// The page the scene opened on (LevelManager.page before it is reset).
    /// </summary>
    protected LevelPage page;

    private ActionChapterList action_chapterList;
    private ActionReadChapter action_readChapter;

    protected virtual void Start()
    {
        // A learn island is not stored, so the archive's throwaway island gets its id here.
        island = GameArchive.GetIsland(GameData.currentIsland);
        island.id = GameData.currentIsland;
        waitTime = Time.time;

        onLackCrystal = OnLackAlert;
        onLackHealth = OnLackAlert;
        panel_cardList.onLackCrystal = OnLackCrystal;
        panel_cardList.onLackHealth = OnLackHealth;
        panel_cardList.onClose = OnCardListClose;
        panel_cardList.SetActive(false);

        UIPanelChapterList list = panel_chapter.panel_chapterList;
        list.island = island;
        list.btn_play.onClick.AddListener(OnClickPlay);
        list.btn_play2.onClick.AddListener(OnClickPlay);
        list.btn_info.onClick.AddListener(OnClickInfo);
        panel_chapter.panel_chapterInfo.btn_play.onClick.AddListener(OnClickInfoPlay);

        PublicUIManager.instance.onClickEscape += OnClickEscape;

        Chapter[] local = GameDB.GetChapterArray(island.id);
        if (local.Length > 0)
        {
            list.SetData(local);
        }
        RequestChapterList();
    }

    protected virtual void OnDestroy()
    {
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
        if (action_chapterList != null)
        {
            action_chapterList.RemoveAllAction();
        }
        if (action_readChapter != null)
        {
            action_readChapter.RemoveAllAction();
        }
    }

    void RequestChapterList()
    {
        if (action_chapterList == null)
        {
            action_chapterList = new ActionChapterList();
            action_chapterList.onReceive = OnActionChapterList;
            action_chapterList.onError = PublicUIManager.instance.OnActionError;
            action_chapterList.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_chapterList.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }
        action_chapterList.SetParameter(island.id);
        action_chapterList.Run();
    }

    protected virtual void OnActionChapterList(Chapter[] chapters)
    {
        panel_chapter.panel_chapterList.SetData(chapters);
    }

    void OnClickPlay()
    {
        Chapter chapter = panel_chapter.panel_chapterList.currentChapter;
        if (chapter != null)
        {
            OnClickChapterPlay(chapter);
        }
    }

    void OnClickInfo()
    {
        Chapter chapter = panel_chapter.panel_chapterList.currentChapter;
        if (chapter == null)
        {
            return;
        }
        panel_chapter.ShowChapterInfo(chapter);
        if (!chapter.isRead)
        {
            RequestReadChapter(chapter);
        }
    }

    void OnClickInfoPlay()
    {
        panel_chapter.panel_chapterList.SetActive(true);
        panel_chapter.panel_chapterInfo.Hide();
        OnClickChapterPlay(panel_chapter.panel_chapterInfo.model);
    }

    void RequestReadChapter(Chapter chapter)
    {
        if (action_readChapter == null)
        {
            action_readChapter = new ActionReadChapter();
            action_readChapter.onError = PublicUIManager.instance.OnActionError;
            action_readChapter.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_readChapter.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        }
        action_readChapter.onReceive = () =>
        {
            chapter.isRead = true;
            GameDB.UpdateChapterArray(new Chapter[] { chapter });
            if (panel_chapter.panel_chapterList.currentChapter == chapter)
            {
                panel_chapter.panel_chapterList.btn_play.interactable = true;
            }
        };
        action_readChapter.SetParameter(chapter.id);
        action_readChapter.Run();
    }

    /// <summary>
    /// Opens the chapter's card list over the chapter panel.
    /// </summary>
    protected void OnClickChapterPlay(Chapter chapter)
    {
        GameData.currentChapter = chapter;
        panel_chapter.SetActive(false);
        panel_cardList.Show();
        panel_cardList.SetModel(island, chapter);
    }

    void OnCardListClose()
    {
        panel_chapter.SetActive(true);
    }

    void OnLackCrystal(string title, string msg)
    {
        if (onLackCrystal != null)
        {
            onLackCrystal(title, msg);
        }
    }

    void OnLackHealth(string title, string msg)
    {
        if (onLackHealth != null)
        {
            onLackHealth(title, msg);
        }
    }

    void OnLackAlert(string title, string msg)
    {
        PublicUIManager.instance.CloseLoading();
        PublicUIManager.instance.ShowAlert(title, msg);
    }

    protected IEnumerator PlayTalk(AudioClip clip)
    {
        AudioManager.PlaySound(clip);
        yield return new WaitForSeconds(clip != null ? clip.length : 0f);
    }

    protected virtual void OnClickEscape()
    {
        if (panel_cardList.activeSelf)
        {
            panel_cardList.Close();
        }
        else
        {
            // The chapter panel's back: from a chapter's description to the list, else to the menu.
            panel_chapter.btn_back.onClick.Invoke();
        }
    }
}
