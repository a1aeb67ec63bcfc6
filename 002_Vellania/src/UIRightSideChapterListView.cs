/*
 * A right-side chapter tab cell and the grid that holds these cells. SetData binds a chapter, sets
 * the sprite and stacked text, and syncs the toggle and offset to model.isSelected. Toggling
 * slides the tab, writes the state back to the model, and reports the cell id only when turned on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRightSideChapterItem : BaseTableViewCell
{
    public Toggle toggle;
    public UnityEngine.Events.UnityAction<int> onSelectedChapter;
    public Model.Chapter model;

    protected override void Start()
    {
        base.Start();
        toggle.onValueChanged.AddListener(OnToggleChanged);
    }

    void OnToggleChanged(bool isOn)
    {
        SetPosition(isOn);
        model.isSelected = isOn;
        if (isOn && onSelectedChapter != null)
            onSelectedChapter(id);
    }

    void SetPosition(bool isOn)
    {
        var anchoredPosition = toggle.rectTransform.anchoredPosition;
        // Selected tabs sit at x -10 and unselected tabs at -35, so the selected tab sticks out by
        // 25.
        anchoredPosition.x = isOn ? -10 : -35;
        toggle.rectTransform.anchoredPosition = anchoredPosition;
    }

    public void SetData(Model.Chapter chapter, Sprite sprite)
    {
        model = chapter;
        toggle.image.overrideSprite = sprite;
        var name = model.name;
        // Puts a newline between characters so the name stacks vertically. i steps by 2 because
        // each insert shifts the text: "ABC" becomes "A\nBC" at i=1, then "A\nB\nC" at i=3.
        for (int i = 1; i < name.Length; i+=2)
        {
            name = name.Insert(i, "\n");
        }
        toggle.text = name;
        toggle.SetState(model.isSelected);
        SetPosition(model.isSelected);
    }
}

public class UIRightSideChapterListView : UIGridView
{
    public List<Sprite> itemSpriteList;

    protected override void Start()
    {
        base.Start();

    }
}
