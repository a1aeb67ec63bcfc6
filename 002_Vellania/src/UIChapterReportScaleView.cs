/*
 * Shows a row of scale labels for the chapter report: SetScale fills the list with multiples of
 * unit, reloads and then turns scrolling off. The grid reads the count and each cell's value back
 * through the data source methods that Awake registers on this view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节重点反馈界面的刻度
/// </summary>
public class UIChapterReportScaleView : GridView, ITableViewDataSource, ITableViewDelegate {
    /// <summary>
    /// 数值list
    /// </summary>
    public List<int> list;
    /// <summary>
    /// cell初始的宽度
    /// </summary>
    public float initCellWidth;
    /// <summary>
    /// 设置显示的刻度
    /// </summary>
    /// <param name="count"></param>
    /// <param name="unit"></param>
    public void SetScale(int count, int unit) {
        list.Clear();
        for (int i = 0; i < count; i++) {
            // E.g. count 4 and unit 10 give 0, 10, 20, 30.
            list.Add(i * unit);
        }
        Reload();
        base.scroll.horizontal = false;
        base.scroll.vertical = false;
    }
    protected override void Awake() {
        base.Awake();
        initCellWidth = cellSize.x;
        SetDelegate(this).SetDataSource(this);
    }

    public int GetDataCount() {
        return list.Count;
    }

    public void GetCellAtIndex(UnityEngine.UI.BaseTableView tableView, UnityEngine.UI.BaseTableViewCell cell, int index) {
        var _cell = (UIScaleItem)cell;
        _cell.SetItem(list[index]);
    }
}
