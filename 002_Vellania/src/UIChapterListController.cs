/*
 * Feeds a chapter grid from chapterList and tracks which chapter is selected. Awake makes this
 * controller the grid's data source and delegate and hooks cell selection. GetCellAtIndex binds
 * each cell to its chapter, the view's shared toggle group and the toggle callback. Selecting a
 * cell turns its toggle on and moves the image-load callback to that cell, so only the selected
 * cell can put its loaded texture into the view's chapter image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIChapterListController : ViewController, ITableViewDataSource, ITableViewDelegate
{

    public UIChapterListView chapterListView;

    public override UIView view { get { return chapterListView; } }

    public Chapter currentChapter;
    public List<Chapter> chapterList;

    public UIChapter currentUIChapter { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        chapterListView.SetDelegateAndDataSource(this, this);

        chapterListView.gridView.onSelectCell = DidSelectCell;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region ITableViewDataSource, ITableViewDelegate implementation
    public int GetDataCount()
    {
        return chapterList.Count;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {

        // The cast means the grid must be built with UIChapter cells, or it throws.
        UIChapter item = (UIChapter)cell;

        item.SetModel(chapterList[index]);

        item.SetToggleGroup(chapterListView.toggleGroup);

        item.onSelectChapterChanged = this.OnSelectChapterChanged;

    }

    void OnSelectChapterChanged(bool isOn, UIChapter chapter)
    {
        // A toggle turning off is ignored; only the toggle that comes on sets currentChapter.
        if (isOn)
        {
            currentChapter = chapter.chapter;
            chapterListView.SetSelectedChapter(chapter);
        }
    }

    void DidSelectCell(BaseTableViewCell cell)
    {
        SelectItem((UIChapter)cell);
    }

    void SelectItem(UIChapter item)
    {
        // Picking the cell that is already current does nothing; otherwise the old cell's image
        // callback is cleared before the new cell takes it.
        if (item != null && currentUIChapter != item)
        {
            if (currentUIChapter != null)
            {
                currentUIChapter.onLoadChapterImage = null;
            }

            currentUIChapter = item;

            currentUIChapter.toggle.isOn = true;
            currentUIChapter.onLoadChapterImage = this.OnLoadChapterImage;
        }
    }

    void OnLoadChapterImage(Texture2D tex)
    {
        if (currentUIChapter != null)
        {
            // The texture is shown only while the selected cell still holds currentChapter, and
            // the callback is cleared after one call either way.
            if (currentUIChapter.chapter.id == currentChapter.id)
            {
                chapterListView.rawimg_chapter.texture = tex;
            }

            currentUIChapter.onLoadChapterImage = null;
        }
    }

    #endregion

}
