/*
 * Lists the chapters of the chosen level tab (beginner, intermediate or advanced) on the teacher's
 * homework land screen. GetCellAtIndex takes rows from the base controller's data for whichever
 * tab is on. A chosen chapter shows the loading indicator, then the teacher list controller gets
 * the chapter and level and requests that chapter's details. After each table reload the first
 * cell is selected at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIHomeWorkLandListController : UIHomeWorkBaseLandController, ITableViewDelegate
{

    public List<Sprite> itemSpriteList;

    public ToggleGroup group;

    public UIHomeWorkListTeacherController homeworkListTeacherController;

    protected override void Awake()
    {
        base.Awake();

        landListView.SetDelegateAndDataSource(this, this);

        landListView.isVerticalName = false;

        onSelectedChapter = OnSelectedChapter;

        onReloadTableView = OnReloadChapterList;
    }

    void OnSelectedChapter(Chapter chapter, HomeWorkLevel level)
    {
        PublicUIManager.instance.ShowLoading();

        homeworkListTeacherController.SetChapterAndLevel(chapter, level);
        homeworkListTeacherController.GetHomeWorkChapterDetails(chapter.id);
    }

    #region ITableViewDataSource, ITableViewDelegate implementation
    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {

        UIRightSideChapterItem item = (UIRightSideChapterItem)cell;

        item.toggle.group = group;
        item.onSelectedChapter = OnClickCell;

        if (landListView.tog_beginner.isOn)
        {
            // Sprites repeat every four rows; for example, index 5 uses itemSpriteList[1]. This
            // means the list needs at least four entries.
            item.SetData(data_beginner.chapterList[index], itemSpriteList[index % 4]);
        }
        else if (landListView.tog_intermediate.isOn)
        {
            item.SetData(data_intermediate.chapterList[index], itemSpriteList[index % 4]);
        }
        else if (landListView.tog_advanced.isOn)
        {
            item.SetData(data_advanced.chapterList[index], itemSpriteList[index % 4]);
        }
    }

    void OnReloadChapterList()
    {
        StartCoroutine(WaitSelectFirstRightSideItem());
    }

    IEnumerator WaitSelectFirstRightSideItem()
    {
        // Waiting for the end of the frame lets the reload build its cells before GetFirstCell is
        // asked.
        yield return new WaitForEndOfFrame();

        UIRightSideChapterItem item = (UIRightSideChapterItem)landListView.gridView.GetFirstCell();
        if (item != null)
        {
            landListView.gridView.SelectCell(item);
            // Setting isOn to the value it already has does not raise a Toggle's change event, so
            // the event is run by hand to still report the selection.
            if (item.toggle.isOn)
            {
                item.toggle.ExecuteValueChangedEvent();
            }
            else
            {
                item.toggle.isOn = true;
            }
        }
    }
    #endregion
}
