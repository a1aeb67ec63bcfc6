/*
 * List view whose close and back buttons both call onClickBack. It switches between the grid and a
 * no-data panel that shows a given sprite as its message.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHomeWorkListTeacherView : UIGridView
{
    public Button btn_close;
    public Button btn_back;
    public GameObject view_noData;
    public Image img_notDataMsg;

    public UnityAction onClickBack;

    protected override void Awake()
    {
        base.Awake();

        // The null checks let a prefab leave out either button.
        if (btn_close != null) btn_close.onClick.AddListener(OnClickBack);
        if (btn_back != null) btn_back.onClick.AddListener(OnClickBack);
    }

    public void ShowNoDataContent(Sprite sprite)
    {
        gridView.scroll.viewport.gameObject.SetActive(false);
        view_noData.SetActive(true);
        img_notDataMsg.overrideSprite = sprite;
        // Resizes the image to the new sprite so messages of different sizes fit.
        img_notDataMsg.SetNativeSize();
    }

    public void ShowDataContent()
    {
        gridView.scroll.viewport.gameObject.SetActive(true);
        view_noData.SetActive(false);
    }

    private void OnClickBack()
    {
        if (onClickBack != null)
        {
            onClickBack();
        }
    }
}
