using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The grid, table, page and toggle widgets, driven through the game's screens: the grid test screen
// (UIGridViewTest: a grid of UIGridViewItemTest cells under a pull-to-refresh scroll view), the
// duel friend list (a UITableView) and the duel card level panel (a UIBaseToggleGroup).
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
        grid.cellPrefab = item.AddComponent<UIGridViewItemTest>();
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

    static User Friend(string nickname) { return new User { id = nickname, nickname = nickname }; }
    static GameUser Waiting(int count) { return new GameUser { waitingPKCount = count }; }

    [Fact]
    public void FriendTableReloadsWhenItsFriendCountChangesAndATappedRowReportsItsFriend()
    {
        EngineHost.Reset();
        var panel = new GameObject("UIPanelSelectFriendPK").AddComponent<UIPanelSelectFriendPK>();
        ((RectTransform)panel.gridView.scroll.transform).sizeDelta = new Vector2(600, 250);
        panel.gridView.cellSize = new Vector2(600, 100);
        panel.gridView.cellPrefab = new GameObject("friend").AddComponent<UIPKFriendItem>();
        User picked = null;
        panel.onClickWaitPKList = u => picked = u;
        EngineHost.Step();
        Func<UIPKFriendItem[]> rows = () => panel.gridView.scroll.content.GetComponentsInChildren<UIPKFriendItem>().OrderBy(c => c.index).ToArray();

        panel.OnReceiveGetMyFriend(new[] { Friend("ann"), Friend("bob") }, new[] { Waiting(0), Waiting(2) });
        Assert.Equal(new[] { "ann", "bob\n等待应战：<color=red>2</color>" }, rows().Select(r => r.txt_info.text));

        panel.OnReceiveGetMyFriend(new[] { Friend("ann"), Friend("bob"), Friend("cat") }, new[] { Waiting(0), Waiting(2), Waiting(0) });
        Assert.Equal(new[] { "ann", "bob", "cat" }, rows().Select(r => r.txt_info.text.Split('\n')[0]));
        Assert.Equal(300f, panel.gridView.scroll.content.rect.height);

        // Only a friend with duels waiting opens the wait list.
        rows()[0].OnPointerClick(null);
        Assert.Null(picked);
        rows()[1].OnPointerClick(null);
        Assert.Equal("bob", picked.nickname);
    }

    [Fact]
    public void CardLevelPanelStartsOnTheMiddleLevelAndReportsTheLevelChosen()
    {
        EngineHost.Reset();
        var go = new GameObject("UIPanelSelectPKCardLevel");
        go.SetActive(false);
        var panel = go.AddComponent<UIPanelSelectPKCardLevel>();
        var levels = new UIToggleGraphics[5];
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = new GameObject("level" + (i + 1)).AddComponent<UIToggleGraphics>();
            levels[i].transform.SetParent(panel.toggleGroup.transform, false);
            levels[i].id = i + 1;
        }
        int chosen = 0;
        panel.onClickSelectCardLevel = (user, level) => chosen = level;
        go.SetActive(true);
        EngineHost.Step();

        panel.btn_selectCardLevel.onClick.Invoke();
        Assert.Equal(3, chosen);

        levels[4].isOn = true;
        Assert.False(levels[2].isOn);
        panel.btn_selectCardLevel.onClick.Invoke();
        Assert.Equal(5, chosen);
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

    [Fact]
    public void MovingRightInARowGridScrolledRightKeepsAShownCellInPlace()
    {
        OpenScreen(30);
        grid.constraintRank = GridView.Rank.Row;
        grid.Reload();
        grid.SelectFirstCell();
        Assert.True(EngineHost.RunUntil(() => grid.lastSelect != null, 1f));

        // Two rows of columns 100 wide, 3 columns shown: the fourth scrolls the content one column.
        Assert.True(grid.DoMoveSelectCell(MoveDirection.Right) && grid.DoMoveSelectCell(MoveDirection.Right) && grid.DoMoveSelectCell(MoveDirection.Right));
        Assert.Equal(-100f, grid.scroll.content.anchoredPosition.x);
        // Back to the third column and right again: the fourth is fully shown, nothing scrolls.
        Assert.True(grid.DoMoveSelectCell(MoveDirection.Left) && grid.DoMoveSelectCell(MoveDirection.Right));
        Assert.Equal(-100f, grid.scroll.content.anchoredPosition.x);
        Assert.Equal(6, grid.lastSelect.id);
    }
}
