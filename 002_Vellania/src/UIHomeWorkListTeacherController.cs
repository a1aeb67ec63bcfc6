/*
 * Lists the key details of one chapter for a teacher at a given level. SetChapterAndLevel must
 * come before GetHomeWorkChapterDetails, because the cells read both the chapter and the level.
 * The reply replaces chapterKeyList, reloads the table and closes the loading indicator that the
 * caller opened. Clicking a row hands the chapter and that row's details outward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIHomeWorkListTeacherController : UIHomeWorkListBaseController, ITableViewDataSource, ITableViewDelegate
{


    public UIHomeWorkListTeacherView listView;

    public override UIView view { get { return listView; } }

    /// <summary>
    /// Set by SetChapterAndLevel and replaced by the chapter that comes back with the details
    /// reply.
    /// </summary>
    Chapter chapter;
    HomeWorkLevel level;


    public UnityEngine.Events.UnityAction<Chapter, ChapterKeyDetails> onClickHomeWorkCell;

    public List<ChapterKeyDetails> chapterKeyList;

    protected override void Awake()
    {
        base.Awake();

        listView.SetDelegateAndDataSource(this, this);
    }

    #region Network
    public void GetHomeWorkChapterDetails(int chapterId)
    {
        homeworkAPI.RequestGetHomeWorkChapterDetails(chapterId, OnActionGetChapterKeyDetailsList);
    }

    void OnClickCell(int index)
    {
        if (onClickHomeWorkCell != null)
        {
            // index is a row in chapterKeyList, paired with the chapter held at the time of the
            // click.
            onClickHomeWorkCell(chapter, chapterKeyList[index]);
        }
    }
    #endregion

    public void SetChapterAndLevel(Chapter chapter, HomeWorkLevel level)
    {
        this.chapter = chapter;
        this.level = level;
    }

    #region ITableViewDataSource, ITableViewDelegate implementation
    public int GetDataCount()
    {
        return chapterKeyList.Count;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {

        UIHomeWorkItem item = (UIHomeWorkItem)cell;
        item.SetModel(chapter, level, chapterKeyList[index]);
        item.onClickCell = OnClickCell;

        // The colours come from the level passed in, so every row that gets a colour pair gets the
        // same one.
        switch (level.type)
        {
            case HomeWorkLevelType.Beginner:
                {
                    item.SetTimeColor(beginnerBGColor, beginnerTextColor);
                }
                break;

            case HomeWorkLevelType.Intermediate:
                {
                    item.SetTimeColor(intermediateBGColor, intermediateTextColor);
                }
                break;

            case HomeWorkLevelType.Advanced:
                {
                    item.SetTimeColor(advancedBGColor, advancedTextColor);
                }
                break;
        }
    }

    #region GetHomeWorkChapterDetails
    void OnActionGetChapterKeyDetailsList(Chapter chapter, ChapterKeyDetails[] array)
    {
        this.chapter = chapter;

        // Clear followed by AddRange keeps the same list object and only replaces its contents.
        chapterKeyList.Clear();
        chapterKeyList.AddRange(array);

        listView.ReloadTableView();

        // Closes the loading indicator that UIHomeWorkLandListController shows before making this
        // request.
        PublicUIManager.instance.CloseLoading();
    }
    #endregion

    #endregion

}
