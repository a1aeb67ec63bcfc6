/*
 * Switches between the chapter list and one chapter's details. Back leaves the details for the
 * list, or from the list goes to the start menu. The details' web view is toggled alongside each
 * switch, separately from the panels themselves.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChapter : UIPanel
{
    public Button btn_back;
    public UIPanelChapterList panel_chapterList;
    public UIPanelChapterInfo panel_chapterInfo;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        btn_back.onClick.AddListener(OnClickBack);
    }

    void OnClickBack()
    {
        if (panel_chapterInfo.activeSelf)
        {
            panel_chapterList.SetActive(true);
            panel_chapterInfo.Hide();
            panel_chapterInfo.webView.SetActive(false);
        }
        else
        {
            LevelManager.GotoStartMenu();
        }
    }

    public void ShowChapterInfo(Chapter chapter)
    {
        panel_chapterList.SetActive(false);
        panel_chapterInfo.model = chapter;
        panel_chapterInfo.Show();
        panel_chapterInfo.webView.SetActive(true);
    }

    public override void SetActive(bool active)
    {
        base.SetActive(active);
        // Reactivating the panel shows the web view again only while the details are open.
        if (active && panel_chapterInfo.activeSelf)
        {
            panel_chapterInfo.webView.SetActive(true);
        }
    }
}
