/*
 * Shows the chapters of the chosen level tab for the homework report, each with its level's
 * background colour and vertical names. Cell clicks go to OnClickCell.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeWorkReportController : UIHomeWorkBaseLandController, ITableViewDelegate
{


    public Color beginnerBGColor;
    public Color intermediateBGColor;
    public Color advancedBGColor;

    bool isFirstLoad = true;

    protected override void Awake()
    {
        base.Awake();

        landListView.SetDelegateAndDataSource(this, this);

        // Vertical names here differ from the land list, which turns them off.
        landListView.isVerticalName = true;

        onReloadTableView = OnReloadTableView;
    }

    #region ITableViewDataSource, ITableViewDelegate implementation
    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        UIHomeWorkChapterItem item = (UIHomeWorkChapterItem)cell;
        item.onClickCell = OnClickCell;

        if (landListView.tog_beginner.isOn)
        {
            item.SetModel(data_beginner.chapterList[index], beginnerBGColor);
        }
        else if (landListView.tog_intermediate.isOn)
        {
            item.SetModel(data_intermediate.chapterList[index], intermediateBGColor);
        }
        else if (landListView.tog_advanced.isOn)
        {
            item.SetModel(data_advanced.chapterList[index], advancedBGColor);
        }
    }

    void OnReloadTableView()
    {
        // The first reload after Awake never shows the empty-state view. From the second reload
        // on, the view appears exactly when the current tab has no chapters.
        if (!isFirstLoad)
            landListView.ShowNoDataContent(GetDataCount() == 0);
        else
            isFirstLoad = false;
    }
    #endregion

}
