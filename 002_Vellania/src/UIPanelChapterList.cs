using Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 章节选择列表界面对象
/// </summary>
public class UIPanelChapterList : GridView, ITableViewDelegate, ITableViewDataSource
{
    /// <summary>
    /// 手势输入对象
    /// </summary>
    public UIGestureInput gesture_input;
    /// <summary>
    /// 选择开关群组
    /// </summary>
    public ToggleGroup toggleGroup;
    /// <summary>
    /// 图片显示标题文本
    /// </summary>
    public Text txt_title;
    /// <summary>
    /// 显示章节图片
    /// </summary>
    public RawImage rawimg_chapter;
    /// <summary>
    /// 章节已完成标签
    /// </summary>
    public GameObject go_played;
    /// <summary>
    /// 详情按钮
    /// </summary>
    public Button btn_info;
    /// <summary>
    /// 开始游玩按钮
    /// </summary>
    public Button btn_play;
    public Button btn_play2;
    /// <summary>
    /// 向左按钮
    /// </summary>
    public Button btn_left;
    /// <summary>
    /// 向右按钮
    /// </summary>
    public Button btn_right;
    /// <summary>
    /// 当前岛屿
    /// </summary>
    public Island island;
    /// <summary>
    /// 当前章节
    /// </summary>
    public Chapter currentChapter;
    /// <summary>
    /// 当前选择的单元格
    /// </summary>
    public UIChapter currentUIChapter { get; private set; }
    /// <summary>
    /// 章节数据
    /// </summary>
    public List<Chapter> data;

    /// <summary>
    /// Delegate, data source and the select callback are wired here rather than in Start so they
    /// are in place before any Reload or SetData call fills the grid.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        SetDelegate(this);
        SetDataSource(this);
        onSelectCell = DidSelectCell;
    }

    protected override void Start()
    {
        base.Start();

        //如果开关群组为空，从自身获取开关群组
        if (toggleGroup == null)
        {
            // A ToggleGroup on this object is the fallback; every cell is put into this group so
            // only one chapter toggle is on at a time.
            toggleGroup = GetComponent<ToggleGroup>();
        }

        if (btn_left != null && btn_right != null)
        {
            btn_left.onClick.AddListener(OnLeft);
            btn_right.onClick.AddListener(OnRight);

            // The learn island starts with its first chapter selected, so the left button is
            // hidden until the selection moves.
            if (island.id == IslandType.Learn)
                btn_left.Hide();
        }

        if (gesture_input)
        {
            gesture_input.onLeft += OnLeft;
            gesture_input.onRight += OnRight;
        }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="array">数据</param>
    public void SetData(Chapter[] array)
    {
        // The list is replaced rather than appended, so calling SetData twice shows only the
        // second array.
        data.Clear();
        data.AddRange(array);

        Reload();
        // Selecting the first cell after Reload fills the title and cover through
        // OnSelectChapterChanged.
        SelectFirstCell();
    }

    /// <summary>
    /// 获取数据个数
    /// </summary>
    /// <returns>数据个数</returns>
    public int GetDataCount()
    {
        return data.Count;
    }

    /// <summary>
    /// 获取指定位置的单元格
    /// </summary>
    /// <param name="tableView">列表</param>
    /// <param name="cell">当前单元格</param>
    /// <param name="index">位置</param>
    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        UIChapter item = (UIChapter)cell;
        item.SetModel(data[index]);
        // Cells are reused by the grid, so the model, group and callback are set again on every
        // fetch.
        item.SetToggleGroup(toggleGroup);

        //设定选择的回掉方法
        item.onSelectChapterChanged = OnSelectChapterChanged;
    }

    /// <summary>
    /// 章节选择切换回掉方法
    /// </summary>
    /// <param name="isOn">是否选择</param>
    /// <param name="item">章节数据</param>
    private void OnSelectChapterChanged(bool isOn, UIChapter item)
    {
        // Toggles also report isOn == false for the cell being left; only the newly selected cell
        // updates the panel.
        if (isOn)
        {
            currentChapter = item.chapter;

            if (go_played != null)
            {
                go_played.SetActive(currentChapter.userFinishCardCount > 0);
            }

            // A chapter whose cover is not yet loaded keeps the previous texture;
            // OnLoadChapterImage replaces it when the download finishes.
            if (currentChapter.cover != null)
            {
                rawimg_chapter.texture = currentChapter.cover;
            }

            // Only on the learn island is play gated by isRead; on other islands the button state is left as
            // it was.
            if (currentChapter.islandId == IslandType.Learn)
            {
                btn_play.interactable = currentChapter.isRead;
            }

            txt_title.text = currentChapter.name;

            SelectCell(item);

            SetLeftRightButtonDisplayStatus();
        }
    }

    private void DidSelectCell(BaseTableViewCell cell)
    {
        SelectItem((UIChapter)cell);
    }

    /// <summary>
    /// 选择指定单元格
    /// </summary>
    /// <param name="item"></param>
    private void SelectItem(UIChapter item)
    {
        // Reselecting the current cell does nothing, so its image callback is not attached twice.
        if (item != null && (currentUIChapter != item))
        {
            if (currentUIChapter != null)
            {
                // The old cell's callback is cleared so a late image load for it cannot overwrite
                // the cover of the new selection.
                currentUIChapter.onLoadChapterImage = null;
            }

            currentUIChapter = item;

            currentUIChapter.toggle.isOn = true;
            currentUIChapter.onLoadChapterImage = OnLoadChapterImage;
        }
    }

    private void OnLoadChapterImage(Texture2D tex)
    {
        if (currentUIChapter != null)
        {
            // The loaded image is shown only if it still belongs to the selected chapter.
            if (currentUIChapter.chapter.id == currentChapter.id)
            {
                rawimg_chapter.texture = tex;
            }

            // The callback is one-shot; later loads for this cell are ignored.
            currentUIChapter.onLoadChapterImage = null;
        }
    }

    /// <summary>
    /// 选择左边的单元格
    /// </summary>
    private void OnLeft()
    {
        // Gesture and button input are ignored while the panel is inactive, since the gesture
        // events stay subscribed.
        if (activeSelf)
        {
            // When the selection cannot move further left, the left island is opened instead of
            // stopping at the edge.
            if (!DoMoveSelectCell(MoveDirection.Left))
            {
                GoLeftIsland();
            }
            else
            {
                SetLeftRightButtonDisplayStatus();
            }
        }
    }

    /// <summary>
    /// 选择左边的岛屿
    /// </summary>
    public void GoLeftIsland()
    {
        // The islands form a ring: going left from the wood island opens Learn, and going right from the same
        // island opens Fire. GoRightIsland must stay the mirror of this mapping.
        switch (island.id)
        {
            case IslandType.Wood:
                LevelManager.GotoLearn();
                break;
            case IslandType.Fire:
                LevelManager.GotoWood();
                break;
            case IslandType.Ice:
                LevelManager.GotoFire();
                break;
            case IslandType.Learn:
                LevelManager.GotoIce();
                break;
        }
    }

    /// <summary>
    /// 选择右边的单元格
    /// </summary>
    private void OnRight()
    {
        if (activeSelf)
        {
            if (!DoMoveSelectCell(MoveDirection.Right))
            {
                GoRightIsland();
            }
            else
            {
                SetLeftRightButtonDisplayStatus();
            }
        }
    }

    /// <summary>
    /// 选择右边的岛屿
    /// </summary>
    public void GoRightIsland()
    {
        switch (island.id)
        {
            case IslandType.Wood:
                LevelManager.GotoFire();
                break;
            case IslandType.Fire:
                LevelManager.GotoIce();
                break;
            case IslandType.Ice:
                LevelManager.GotoLearn();
                break;
            case IslandType.Learn:
                LevelManager.GotoWood();
                break;
        }
    }

    private void SetLeftRightButtonDisplayStatus()
    {
        if (btn_left != null)
        {
            // Hides the left button only on the learn island with the first cell selected; the right button below hides
            // on the ice island with the last cell selected, so those two islands act as the ends of travel.
            if (island.id == IslandType.Learn && lastSelect.id == 0)
            {
                btn_left.Hide();
            }
            else if (!btn_left.activeSelf)
            {
                btn_left.Show();
            }
        }

        if (btn_right != null)
        {
            // With 5 chapters, the right button hides on the ice island when lastSelect.id is 4.
            if (island.id == IslandType.Ice && lastSelect.id == (data.Count - 1))
            {
                btn_right.Hide();
            }
            else if (!btn_right.activeSelf)
            {
                btn_right.Show();
            }
        }
    }


}
