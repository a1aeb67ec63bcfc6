/*
 * Adds three status toggles, a chapter report button and pull-to-refresh to the teacher list view.
 * Each toggle's id holds a HomeWorkStatus value, and OnToggleChanged casts it back for
 * onSelectedHomeWorkList.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHomeWorkListView : UIHomeWorkListTeacherView {

    public Toggle tog_wait;
    public Toggle tog_error;
    public Toggle tog_finish;

    public Button btn_chapterReport;

    public UIPullToRefresh refresh;

    public UnityAction<HomeWorkStatus> onSelectedHomeWorkList;
    public UnityAction onClickChapterReport;

    protected override void Awake()
    {
        // Runs the base Awake first so the close and back buttons are still wired.
        base.Awake();

        tog_error.id = (int)HomeWorkStatus.error;
        tog_error.onValueChanged2.AddListener(OnToggleChanged);

        tog_wait.id = (int)HomeWorkStatus.wait;
        tog_wait.onValueChanged2.AddListener(OnToggleChanged);

        tog_finish.id = (int)HomeWorkStatus.finish;
        tog_finish.onValueChanged2.AddListener(OnToggleChanged);

         btn_chapterReport.onClick.AddListener(OnClickChapterReport);
    }

    private void OnToggleChanged(Toggle toggle, bool isOn)
    {
        // Unlike the level picker, this always moves the toggle: x -10 when on and -35 when off.
        Vector2 pos = toggle.rectTransform.anchoredPosition;
        pos.x = isOn ? -10 : -35;
        toggle.rectTransform.anchoredPosition = pos;

        if (isOn && onSelectedHomeWorkList != null)
        {
            // Casts the id set in Awake back, so a toggle whose id was changed elsewhere would
            // report another status.
            onSelectedHomeWorkList((HomeWorkStatus)toggle.id);
        }
    }

    private void OnClickChapterReport()
    {
        if (onClickChapterReport != null)
        {
            onClickChapterReport();
        }
    }
}
