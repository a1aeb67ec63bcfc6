/*
 * Shows a chapter info panel as this controller's view and passes close-button clicks to
 * onClickBack, doing nothing when no listener is set.
 */
using UnityEngine.UI;
using UnityEngine.Events;

public class UIHomeWorkChapterInfoController : ViewController
{
    public UIPanelChapterInfo chapterInfoView;
    public Button btn_close;

    public UnityAction onClickBack;

    public override UIView view
    {
        get
        {
            return chapterInfoView;
        }
    }

    protected override void Start()
    {
        base.Start();
        btn_close.onClick.AddListener(OnClickBack);
    }

    private void OnClickBack()
    {
        if (onClickBack != null)
        {
            onClickBack();
        }
    }

}
