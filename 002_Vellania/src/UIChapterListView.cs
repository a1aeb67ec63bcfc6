/*
 * Chapter grid that fills a detail panel (title, cover, played marker, play buttons) from the
 * selected chapter and forwards the selection to the grid. If no ToggleGroup is assigned, Start
 * uses the one on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIChapterListView : UIGridView
{
    public ToggleGroup toggleGroup;

    public Text txt_title;
    public RawImage rawimg_chapter;
    public GameObject go_played;

    public Button btn_info, btn_play, btn_play2, btn_left, btn_right;

    protected override void Start ()
    {
        base.Start();
		if (toggleGroup == null)
        {
            toggleGroup = GetComponent<ToggleGroup>();
        }
    }

    public void SetSelectedChapter(UIChapter item)
    {
        if (go_played != null)
        {
            // The played marker is optional and shows once the user has finished at least one card
            // in the chapter.
            go_played.SetActive(item.chapter.userFinishCardCount > 0);
        }
        // When the cover is null, the previous chapter's texture stays on screen.
        if (item.chapter.cover != null)
        {
            rawimg_chapter.texture = item.chapter.cover;
        }
        // Play buttons depend on isRead only for the learn island. For other islands they keep their
        // current state.
        if (item.chapter.islandId == IslandType.Learn)
        {
            btn_play.interactable = item.chapter.isRead;
            btn_play2.interactable = item.chapter.isRead;
        }
        txt_title.text = item.chapter.name;
        gridView.SelectCell(item);
    }
}
