/*
 * Shows one toggle flag per page inside a ToggleGroup, copying a template toggle as the page count
 * grows, and tracks the current page. Setting pageCount rebuilds the flags and resets to page 0;
 * SetPage, Next and Prev clamp the index to the page range and report whether anything changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
/// <summary>
/// 页面翻页切换标志界面管理
/// </summary>
public class UIPageFlagManager : UIPanel
{

    public ToggleGroup toggleGroup;
    public Toggle toggle;
    /// <summary>
    /// 可以在检视面板中添加标志数量
    /// </summary>
    public List<Toggle> list_pageFlag;

    /// <summary>
    /// 总页面数量
    /// </summary>
    public int pageCount
    {
        get
        {
            return _pageCount;
        }
        set
        {
            // Assigning the same value does nothing, so the flags are rebuilt only on a real
            // change.
            if (_pageCount != value)
            {
                _pageCount = value;
                InitPageCount();
            }
        }
    }
    private int _pageCount;
    /// <summary>
    /// 当前页码
    /// </summary>
    public int pageIndex
    {
        get;
        protected set;
    }

    protected override void Start()
    {
        base.Start();
        pageIndex = 0;
    }

    private void InitPageCount()
    {
        // With no list, the template toggle itself becomes the first flag.
        if (list_pageFlag == null)
        {
            list_pageFlag = new List<Toggle>();
            list_pageFlag.Add(toggle);
        }
        int count = list_pageFlag.Count;
        // The list only grows: with 2 flags and pageCount 5, three copies are added; with more
        // flags than pages, the extras are hidden below instead of removed.
        for (int i = count; i < pageCount; i++)
        {
            Toggle t = Instantiate(toggle);
            t.transform.SetParent(toggleGroup.transform, false);
            t.group = toggleGroup;
            t.isOn = false;
            t.gameObject.SetActive(true);
            list_pageFlag.Add(t);
        }

        // One page or fewer hides every flag.
        if (pageCount <= 1)
        {
            for (int i = 0; i < list_pageFlag.Count; i++)
            {
                list_pageFlag[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Only the flags that existed before this call are reset here; the new copies were
            // already made inactive-off and active above.
            for (int i = 0; i < count; i++)
            {
                list_pageFlag[i].isOn = false;
                if (i < pageCount)
                {
                    list_pageFlag[i].gameObject.SetActive(true);
                }
                else
                {
                    list_pageFlag[i].gameObject.SetActive(false);
                }
            }
        }
        pageIndex = 0;
        list_pageFlag[pageIndex].isOn = true;
    }
    void Update()
    {

    }
    public void SetInteractable(bool interactable)
    {
        for (int i = 0; i < list_pageFlag.Count; i++)
        {
            list_pageFlag[i].interactable = interactable;
        }
    }
    /// <summary>
    /// 设置当前页面
    /// </summary>
    /// <param name="index"></param>
    /// <returns>是否发生更改</returns>
    public bool SetPage(int index)
    {
        if (pageCount < 1)
        {
            return false;
        }

        // Example with pageCount 4: index 7 becomes 3 and -1 becomes 0, so Next on the last page
        // returns false when its flag is still on.
        index = Mathf.Clamp(index, 0, pageCount - 1);
        // A page whose flag was turned off (flagGroup.SetAllTogglesOff) counts as a change too.
        if (index != pageIndex || !list_pageFlag[index].isOn)
        {
            pageIndex = index;
            list_pageFlag[pageIndex].isOn = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 下一页
    /// </summary>
    /// <returns></returns>
    public bool Next()
    {
        return SetPage(pageIndex + 1);
    }

    /// <summary>
    /// 上一页
    /// </summary>
    /// <returns></returns>
    public bool Prev()
    {
        return SetPage(pageIndex - 1);
    }
}
