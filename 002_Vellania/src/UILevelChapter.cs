/*
 * Shows a chapter entry with a title, play caption, new-card flag and cover, and passes its info
 * and play button clicks to the assigned callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Model;
public class UILevelChapter : MonoBehaviour {
	public Text txt_title;
	public RawImage rawimg_icon;
	public Button btn_info;
	public Text txt_play;
	public Button btn_play;
	public Image img_new;
	public Action<UILevelChapter> onClickPlay;
	public Action<Chapter,bool> onClickInfo;

    public Chapter chapter { get; private set; }

	void Start () {
		btn_info.onClick.AddListener(OnClickInfo);
		btn_play.onClick.AddListener (OnClickPlay);
	}

    private void OnLoadChapterCover(Chapter chapter, Texture2D texture, bool isError)
    {
        if (!isError)
        {
            chapter.cover = texture;
            rawimg_icon.texture = chapter.cover;
        }
    }

    public void SetModel(Chapter chapter)
    {
        this.chapter = chapter;
        txt_title.text = chapter.name;
        // The caption includes the finished-card count only when that count is above zero.
        if (chapter.userFinishCardCount > 0)
        {
            txt_play.text = string.Format("挑战:({0})", chapter.userFinishCardCount);
        }
        else
        {
            txt_play.text = "挑战";
        }
        UpdateNewFlag();
        if (chapter.cover != null)
        {
            rawimg_icon.texture = chapter.cover;
        }
        // The cover is requested even when one is cached; a successful load replaces both the
        // cached texture and the shown image.
        NetworkOperate.instance.LoadChapterCover(chapter, OnLoadChapterCover);
    }


    public void UpdateNewFlag()
    {
        img_new.enabled = chapter.IsHaveNewCard();
    }

	private void OnClickInfo()
	{
		if (onClickInfo != null)
		{
			// Info also reports whether the play button is interactable.
			onClickInfo (chapter, btn_play.interactable);
		}
	}

	private void OnClickPlay()
	{
		if (onClickPlay != null)
		{
			onClickPlay (this);
		}
	}
}
