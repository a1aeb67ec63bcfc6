/*
 * Shows goods as pages of a grid, with dataList split into pages of pageItemCount items. The grid
 * calls GetDataCount for the page count and GetCellAtIndex to fill each page, and the subclass's
 * InitGoodsItem sets up each item. Swipe gestures and the arrow buttons turn pages and keep the
 * page indicator and the arrows in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public abstract class UIPanelBaseGoodsViewController<Data> : ViewController, ITableViewDataSource, ITableViewDelegate
{
    public StoreAPI storeAPI;
    public UIGestureInput gestureInput;
    public PageControl pageControl;
    public GridView gridView;
    public Sprite spr_price;
    public Sprite spr_goods;
    public Action<Data> onBuyedGoods;
    public Action<UIView, Data> onInitGoodsItem;
    public Button btn_left;
    public Button btn_right;
    protected int currentIndex;

    public override UIView view
    {
        get
        {
            return gridView;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The controller is both delegate and data source of the grid, which then calls
        // GetDataCount and GetCellAtIndex.
        gridView.SetDelegate(this);
        gridView.SetDataSource(this);
        if (gestureInput != null)
        {
            gestureInput.onLeft += OnLeft;
            gestureInput.onRight += OnRight;
        }
        btn_left.onClick.AddListener(OnLeft);
        btn_right.onClick.AddListener(OnRight);
    }

    public List<Data> dataList = new List<Data>();
    public int pageItemCount = 6;

    /// <summary>
    /// 返回列表的长度
    /// </summary>
    public int GetDataCount()
    {
        // Page count, rounded up: 13 items at 6 per page give 3 pages, and an empty list gives 0.
        return Mathf.CeilToInt(dataList.Count / (float)pageItemCount);
    }

    /// <summary>
    /// 设置需要显示的页
    /// </summary>
    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        GridPageView pageView = (GridPageView)cell;
        pageView.maxCount = pageItemCount;
        pageView.id = index;
        pageView.onInitItem = OnInitGoodsItem;
        // This assumes gridView.dataCount equals the page count from GetDataCount. The last page
        // holds the remainder, for example 13 % 6 = 1 item, and a remainder of 0, as with 12
        // items, means a full page.
        if (gridView.dataCount - 1 == index)
            {
            pageView.itemCount = dataList.Count % pageItemCount;
            if(pageView.itemCount == 0)
            {
                pageView.itemCount = pageItemCount;
            }
        }
        else
            {
            pageView.itemCount = pageItemCount;
        }
        pageView.Refresh();
    }

    void OnInitGoodsItem(GridPageView pageView, UIView view)
    {
        // dataList is indexed by view.id, so the item's id must be its position in the whole list,
        // not within the page.
        InitGoodsItem(view, dataList[view.id]);
    }

    protected abstract void InitGoodsItem(UIView view, Data data);

    public void UpdateButtonVisibility()
    {
        // The left arrow shows only after the first page, and the right arrow only before the
        // last.
        btn_left.SetActive(pageControl.currentPage > 0);
        btn_right.SetActive(pageControl.currentPage < pageControl.pageCount - 1);
    }

    public void OnLeft()
    {
        if (isActiveAndEnabled)
        {
            // The page control and arrows change only when the grid actually moved, so a swipe at
            // either end changes nothing. An inactive controller ignores input.
            if (gridView.DoMoveSelectCell(MoveDirection.Left))
            {
                pageControl.Prev();
                UpdateButtonVisibility();
            }
        }
    }

    public void OnRight()
    {
        if (isActiveAndEnabled)
        {
            if (gridView.DoMoveSelectCell(MoveDirection.Right))
            {
                pageControl.Next();
                UpdateButtonVisibility();
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (gestureInput != null)
        {
            gestureInput.onLeft -= OnLeft;
            gestureInput.onRight -= OnRight;
        }
    }
}
