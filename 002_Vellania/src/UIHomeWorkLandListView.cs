/*
 * Level picker list with three toggles, close and back buttons and a no-data panel.
 * SetHomeWorkLevel must run for a toggle before it is picked, since it sets the toggle's id to the
 * level type that onSelectedChapterLevel receives. With isVerticalName on, toggles move right when
 * selected and their names are stacked one character per line.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHomeWorkLandListView : UIGridView
{
    public Text txt_title;
    public Toggle tog_beginner;
    public Toggle tog_intermediate;
    public Toggle tog_advanced;
    public GameObject view_noData;
    public Button btn_close;
    public Button btn_back;

    public UnityAction<int> onSelectedChapterLevel;
    public UnityAction onClickBack;

    public bool isVerticalName;

    protected override void Awake()
    {
        base.Awake();

        btn_close.onClick.AddListener(OnClickBack);
        btn_back.onClick.AddListener(OnClickBack);

        // Listeners are added in Awake, so they are in place before any Start or SetHomeWorkLevel
        // call.
        tog_beginner.onValueChanged2.AddListener(OnToggleChanged);
        tog_intermediate.onValueChanged2.AddListener(OnToggleChanged);
        tog_advanced.onValueChanged2.AddListener(OnToggleChanged);
    }

    private void OnToggleChanged(Toggle toggle, bool isOn)
    {
        if (isVerticalName)
        {
            Vector2 pos = toggle.rectTransform.anchoredPosition;
            // Selected toggles sit at x -10 and others at -35, so the chosen level sticks out.
            pos.x = isOn ? -10 : -35;
            toggle.rectTransform.anchoredPosition = pos;
        }

        // Only a toggle turning on reports, so the one turning off does not fire the callback a
        // second time.
        if (isOn && onSelectedChapterLevel != null)
        {
            onSelectedChapterLevel(toggle.id);
        }
    }

    public void SetHomeWorkLevel(HomeWorkLevel level)
    {
        switch (level.type)
        {
            // A level type not listed here changes no toggle.
            case HomeWorkLevelType.Beginner: SetToggle(tog_beginner, level); break;
            case HomeWorkLevelType.Intermediate: SetToggle(tog_intermediate, level); break;
            case HomeWorkLevelType.Advanced: SetToggle(tog_advanced, level); break;
        }
    }

    private void SetToggle(Toggle toggle, HomeWorkLevel level)
    {
        toggle.id = (int)level.type;

        string name = level.name;

        if (isVerticalName)
        {
            // Each insert makes the string one longer, so i steps by 2 past the new newline:
            // "ABCD" becomes "A\nB\nC\nD". A one-letter name is unchanged.
            for (int i = 1; i < name.Length; i += 2)
            {
                name = name.Insert(i, "\n");
            }
        }

        toggle.text = name;
    }

    private void OnClickBack()
    {
        if (onClickBack != null)
        {
            onClickBack();
        }
    }

    public void ShowNoDataContent(bool active)
    {
        // Hides the grid viewport while the no-data panel shows, and the reverse.
        gridView.scroll.viewport.gameObject.SetActive(!active);
        view_noData.SetActive(active);
    }
}
