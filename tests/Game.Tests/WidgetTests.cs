using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The grid, table and pull-to-refresh widgets, driven through the game's grid test screen
// (UIGridViewTest: a grid of UIGridViewItemTest cells under a pull-to-refresh scroll view).
public class WidgetTests : ITableViewDelegate
{
    UIGridViewTest screen;
    GridView grid;

    // The screen as its scene holds it: the grid scrolls in the pull-to-refresh view, 300 x 250,
    // cells of 100 x 100 (3 per row), and this test fills each cell with the number of its item.
    void OpenScreen(int itemCount)
    {
        EngineHost.Reset();
        var go = new GameObject("UIGridViewTest");
        go.SetActive(false);
        screen = go.AddComponent<UIGridViewTest>();
        grid = screen.gridView;
        grid.scroll = screen.refresh;
        ((RectTransform)screen.refresh.transform).sizeDelta = new Vector2(300, 250);
        grid.cellSize = new Vector2(100, 100);
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        var item = new GameObject("item");
        item.transform.SetParent(prefabs.transform, false);
        item.AddComponent<UIGridViewItemTest>();
        grid.cellPrefab = item.GetComponent<UIGridViewItemTest>();
        screen.data = Enumerable.Range(100, itemCount).ToList();
        grid.SetDelegate(this);
        go.SetActive(true);
        EngineHost.Step();
    }

    void ITableViewDelegate.GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        ((UIGridViewItemTest)cell).SetText(screen.data[index].ToString());
    }

    // id -> text of the cells the grid shows.
    Dictionary<int, string> Shown()
    {
        return grid.scroll.content.GetComponentsInChildren<UIGridViewItemTest>()
            .ToDictionary(c => c.id, c => c.txt_title.text);
    }

    void ScrollTo(float y)
    {
        grid.scroll.content.anchoredPosition = new Vector2(0, y);
        EngineHost.Step();
    }

    [Fact]
    public void GridShowsTheCellsThatFitEachFilledWithItsItem()
    {
        OpenScreen(30);
        grid.Reload();

        // 2.5 rows fit: 3 rows are shown and one more is kept for scrolling, 4 rows of 3.
        var shown = Shown();
        Assert.Equal(Enumerable.Range(0, 12), shown.Keys.OrderBy(i => i));
        Assert.All(shown, c => Assert.Equal((100 + c.Key).ToString(), c.Value));
        Assert.Equal(1000f, grid.scroll.content.rect.height);
    }

    [Fact]
    public void ScrollingRecyclesTheCellsAndFillsThemForTheirNewRows()
    {
        OpenScreen(30);
        grid.Reload();
        var cells = grid.scroll.content.GetComponentsInChildren<UIGridViewItemTest>().Select(c => c.GetInstanceID()).OrderBy(i => i).ToList();

        ScrollTo(250);

        // Rows 2 to 5 are shown by the same 12 cells, filled again.
        var shown = Shown();
        Assert.Equal(Enumerable.Range(6, 12), shown.Keys.OrderBy(i => i));
        Assert.All(shown, c => Assert.Equal((100 + c.Key).ToString(), c.Value));
        Assert.Equal(cells, grid.scroll.content.GetComponentsInChildren<UIGridViewItemTest>(true).Select(c => c.GetInstanceID()).OrderBy(i => i));
    }

    [Fact]
    public void MovingTheSelectionSelectsTheNeighbourAndScrollsToIt()
    {
        OpenScreen(30);
        var selected = new List<int>();
        grid.onSelectCell = c => selected.Add(c.id);
        grid.Reload();
        grid.SelectFirstCell();
        Assert.True(EngineHost.RunUntil(() => grid.lastSelect != null, 1f));

        Assert.True(grid.DoMoveSelectCell(MoveDirection.Right));
        Assert.False(grid.DoMoveSelectCell(MoveDirection.Up));
        Assert.True(grid.DoMoveSelectCell(MoveDirection.Down));
        Assert.Equal(0f, grid.scroll.content.anchoredPosition.y);
        // Row 2 is partly below the view: the content scrolls one row to show it, and again for row 3.
        Assert.True(grid.DoMoveSelectCell(MoveDirection.Down));
        Assert.Equal(100f, grid.scroll.content.anchoredPosition.y);
        Assert.True(grid.DoMoveSelectCell(MoveDirection.Down));
        Assert.Equal(200f, grid.scroll.content.anchoredPosition.y);

        Assert.Equal(new[] { 0, 1, 4, 7, 10 }, selected);
        Assert.Equal("110", ((UIGridViewItemTest)grid.lastSelect).txt_title.text);
        Assert.True(grid.lastSelect.gameObject.activeInHierarchy);
    }

    [Fact]
    public void PullToRefreshCallsTheHeaderAndFooterHandlersAndRefreshFinishEndsIt()
    {
        OpenScreen(0);

        // Pulling the top down past the refresh distance: the screen's header handler loads six items.
        ScrollTo(-150);
        EngineHost.Run(2.5f);
        Assert.Equal(6, screen.data.Count);
        Assert.Equal(6, Shown().Count);

        // The screen has finished that refresh, so pulling the bottom up loads six more.
        ScrollTo(0);
        ScrollTo(120);
        // A pull while that refresh runs calls no handler.
        EngineHost.Run(1f);
        ScrollTo(-150);
        EngineHost.Run(2f);
        Assert.Equal(12, screen.data.Count);

        // The grid reloaded for the new count: 12 cells of 4 full rows.
        Assert.Equal(12, grid.dataCount);
        Assert.Equal(12, Shown().Count);
        Assert.Equal(400f, grid.scroll.content.rect.height);
    }

    class NamesTable : UITableView
    {
        public List<string> names = new List<string>();

        protected override void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
        {
            cell.name = names[index];
        }
    }

    [Fact]
    public void TableViewRedrawsItsRowsAndReloadsWhenItsDataCountChanges()
    {
        EngineHost.Reset();
        var table = new GameObject("table").AddComponent<NamesTable>();
        ((RectTransform)table.gridView.scroll.transform).sizeDelta = new Vector2(300, 250);
        table.gridView.cellSize = new Vector2(300, 100);
        table.gridView.cellPrefab = new GameObject("row").AddComponent<UITableViewCell>();
        table.names.AddRange(new[] { "a", "b" });
        table.dataCount = 2;
        table.Reload();
        Func<string> rows = () => string.Join(",", table.gridView.scroll.content.GetComponentsInChildren<UITableViewCell>().OrderBy(c => c.index).Select(c => c.name));
        Assert.Equal("a,b", rows());

        table.names[1] = "B";
        table.Refresh();
        Assert.Equal("a,B", rows());

        table.names.Add("c");
        table.dataCount = 3;
        table.Refresh();
        Assert.Equal("a,B,c", rows());
        Assert.Equal(300f, table.gridView.scroll.content.rect.height);
    }

    [Fact]
    public void PageControlTurnsTheFlagOfItsPageOnAgainAfterTheFlagsWereCleared()
    {
        EngineHost.Reset();
        var pages = new GameObject("pages").AddComponent<PageControl>();
        pages.pageCount = 3;
        Assert.True(pages.Next());
        Assert.Equal(1, pages.currentPage);
        Assert.Equal(new[] { false, true, false }, pages.list_pageFlag.Select(t => t.isOn));

        // The card list clears the flags before it sets the page, so that the page counts as changed.
        pages.flagGroup.SetAllTogglesOff();
        Assert.True(pages.SetPage(1));
        Assert.Equal(new[] { false, true, false }, pages.list_pageFlag.Select(t => t.isOn));
        Assert.False(pages.SetPage(1));
        Assert.False(pages.Next() && pages.Next());
        Assert.Equal(2, pages.currentPage);
    }

    [Fact]
    public void ToggleTextShowsItsOutlineAndShadowOnlyWhileOn()
    {
        EngineHost.Reset();
        var group = new GameObject("tabs").AddComponent<ToggleGroup>();
        var crystal = new GameObject("crystal").AddComponent<UIToggleText>();
        var health = new GameObject("health").AddComponent<UIToggleText>();
        crystal.group = group;
        health.group = group;
        Assert.False(crystal.textOutline.enabled || crystal.textShadow.enabled);

        crystal.isOn = true;
        Assert.True(crystal.textOutline.enabled && crystal.textShadow.enabled);
        health.isOn = true;
        Assert.False(crystal.textOutline.enabled || crystal.textShadow.enabled);
        Assert.True(health.textOutline.enabled && health.textShadow.enabled);
    }
}
