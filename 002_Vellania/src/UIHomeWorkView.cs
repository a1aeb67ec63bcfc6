/*
 * Grid-based detail view with two ways to fill it. One SetModel overload takes homework and its
 * status: it shows the date range and, only for finished homework with a non-empty comment, a
 * comment panel. The other overload takes a bare chapter and hides the comment. The stored chapter
 * is passed to onClickChapterInfo when info is clicked. Back and close both raise onClickBack, and
 * callbacks that are not assigned are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
using DG.Tweening;
using UnityEngine.Events;

public class UIHomeWorkView : UIGridView
{
    public Text txt_title;
    public Text txt_time;
    public Button btn_info, btn_close, btn_back;
    public RectTransform rect_board;
    public GameObject go_comment;
    public Text txt_comment;

    public UnityAction onClickBack;
    public UnityAction<Chapter> onClickChapterInfo;

    /// <summary>
    /// Stays null until one of the SetModel overloads runs, and in that case the info callback
    /// receives null.
    /// </summary>
    Chapter chapter;

	// Use this for initialization
	protected override void Start ()
    {
        base.Start();
        btn_info.onClick.AddListener(OnClickChapterInfo);
        btn_back.onClick.AddListener(OnClickBack);
        btn_close.onClick.AddListener(OnClickBack);
	}

    public void SetModel(HomeWorkStatus status, HomeWork homework)
    {
        chapter = homework.chapter;
        txt_title.text = "任务时间";
        // Both ends use year.month.day, joined by a hyphen.
        txt_time.text = string.Format("{0}-{1}", homework.startTime.ToString("yyyy.MM.dd"), homework.endTime.ToString("yyyy.MM.dd"));
        // Only the finish status can show the comment; every other status hides it.
        switch (status)
        {
            case HomeWorkStatus.finish:
                if (!string.IsNullOrEmpty(homework.comment))
                {
                    SetComment(true);
                    txt_comment.text = string.Format("评语：{0}", homework.comment);
                }
                else
                {
                    SetComment(false);
                }
                break;
            default:
                SetComment(false);
                break;
        }
    }

    public void SetModel(Chapter chapter)
    {
        this.chapter = chapter;
        txt_title.text = "可发布关卡";
        txt_time.text = "点击可进入关卡";
        SetComment(false);
    }

    /// <summary>
    /// Showing the comment raises the viewport's bottom inset from 20 to 130 and grows the board
    /// from 835 to 935. This leaves room for the comment below the list.
    /// </summary>
    void SetComment(bool active)
    {
        go_comment.SetActive(active);
        gridView.scroll.viewport.offsetMin = new Vector2(gridView.scroll.viewport.offsetMin.x, active ? 130 : 20);
        rect_board.sizeDelta = new Vector2(rect_board.sizeDelta.x, active ? 935 : 835);
    }

    void OnClickChapterInfo()
    {
        if (onClickChapterInfo != null)
            onClickChapterInfo(chapter);
    }

    void OnClickBack()
    {
        if (onClickBack != null)
            onClickBack();
    }
}
