/*
 * Shows a chapter's key-record report: a title, an overview block and one bar per record, with
 * each bar's length proportional to its answerCount. Show clears the previous chapter's data and
 * sends the request. The reply stores the overview and records, then recalculates the scale before
 * reloading the table. CalculateScale sets maxScaleValue and unitWidth, which GetCellAtIndex uses
 * to size each bar, so it has to run after list_keyRecord changes and before the table reloads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡报表界面控制器
/// </summary>
public class UIChapterReportController : ViewController, ITableViewDataSource, ITableViewDelegate
{
    public UIChapterReportView reportView;

    public List<Model.ChapterKeyRecord> list_keyRecord;
    int maxScaleValue;
    float unitWidth;

    /// <summary>
    /// Created on the first request and reused for every later chapter, with its handlers bound
    /// only once.
    /// </summary>
    ActionChapterKeyRecord action_chapterKeyRecord;

    public override UIView view
    {
        get { return reportView; }
    }

    /// <summary>
    /// Null until the current chapter's reply arrives. The share message in UIChapterReportManager
    /// reads it.
    /// </summary>
    public Model.ChapterRecordOverview overview { get; private set; }

    public int chapterId { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        reportView.SetDelegateAndDataSource(this, this);
    }

    public int GetDataCount()
    {
        return list_keyRecord.Count;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        UIChapterKeyRecordItem item = (UIChapterKeyRecordItem)cell;
        // A bar gets unitWidth for each answer, so with unitWidth 20 a record of 7 answers gets a
        // bar 140 units long.
        item.SetSliderLength(unitWidth * list_keyRecord[index].answerCount);
        item.SetModel(list_keyRecord[index]);
    }

    public void Show(string islandName, string chapterName, int chapterId)
    {
        this.chapterId = chapterId;
        reportView.SetTitle(string.Format("{0}--{1}", islandName, chapterName));
        reportView.Show();
        // The request completes later and recalculates the scale itself. Until then, no earlier
        // chapter's bars, scale or overview stay.
        overview = null;
        list_keyRecord.Clear();
        RequestChapterKeyRecord(chapterId);
        CalculateScale();
        reportView.ReloadTableView();
    }
	
    void CalculateScale()
    {
        // Starts at int.MinValue so that any answerCount, including 0, becomes the maximum.
        maxScaleValue = int.MinValue;
        foreach (var keyRecord in list_keyRecord)
        {
            if (maxScaleValue < keyRecord.answerCount)
            {
                maxScaleValue = keyRecord.answerCount;
            }
        }

        int valueUnit = 1;
        float viewWidth = Mathf.FloorToInt(reportView.scaleView.rectTransform.rect.width);
        // maxView is how many scale cells of the initial width fit across the view.
        int maxView = Mathf.FloorToInt(viewWidth /reportView.scaleView.initCellWidth);
        // When the maximum is larger than maxView, maxView is cut down to a multiple of 5 and the
        // maximum is rounded up to one. Example: a width of 500 and an initCellWidth of 40 give
        // maxView 12, which is cut to 10. A maximum of 23 becomes 25. valueUnit is 25/10 rounded
        // up to 3, unitWidth is 500/25 = 20, and SetScale gets 11 cells of width 60 with a unit of
        // 3.
        if (maxView < maxScaleValue)
        {
            maxView -= maxView % 5;
            int remainder = (maxScaleValue % 5);
            maxScaleValue = remainder == 0 ? maxScaleValue : maxScaleValue + 5 - remainder;
        }

        valueUnit = maxScaleValue / maxView;
        valueUnit = maxScaleValue % maxView == 0 ? valueUnit : valueUnit + 1;
        // With no answer at all every bar is empty.
        unitWidth = maxScaleValue > 0 ? viewWidth / maxScaleValue : 0;
        int cellCount = Mathf.Min(maxScaleValue, maxView) + 1;
        // A cellCount of 1 or less, as when every count is zero or there are no records, keeps the
        // initial cell width instead of one derived from unitWidth.
        if (cellCount > 1)
        {
            reportView.scaleView.cellSize = new Vector2(unitWidth * valueUnit, reportView.scaleView.cellSize.y);
        }
        else
        {
            reportView.scaleView.cellSize = new Vector2(reportView.scaleView.initCellWidth, reportView.scaleView.cellSize.y);
        }
        reportView.scaleView.SetScale(cellCount, valueUnit);
    }

    /// <summary>
    /// 请求关卡记录
    /// </summary>
    /// <param name="chapterId"></param>
    void RequestChapterKeyRecord(int chapterId)
    {
        PublicUIManager.instance.ShowLoading();
        if (action_chapterKeyRecord == null)
        {
            action_chapterKeyRecord = new ActionChapterKeyRecord();
            action_chapterKeyRecord.onError = PublicUIManager.instance.OnActionError;
            action_chapterKeyRecord.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_chapterKeyRecord.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_chapterKeyRecord.onReceive = OnActionChapterKeyRecord;
        }
        action_chapterKeyRecord.SetParameter(chapterId);
        action_chapterKeyRecord.Run();
    }

    /// <summary>
    /// The records are replaced all at once, then the scale is recomputed before the reload so the
    /// bars match the new maximum.
    /// </summary>
    void OnActionChapterKeyRecord(Model.ChapterRecordOverview _overview, Model.ChapterKeyRecord[] array)
    {
        PublicUIManager.instance.CloseLoading();
        this.overview = _overview;
        reportView.SetChapterRecordOverview(_overview);
        this.list_keyRecord.Clear();
        this.list_keyRecord.AddRange(array);

        CalculateScale();
        reportView.ReloadTableView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_chapterKeyRecord != null)
        {
            action_chapterKeyRecord.RemoveAllAction();
        }
    }
}
