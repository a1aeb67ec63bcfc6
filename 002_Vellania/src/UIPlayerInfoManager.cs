/*
 * Shows the player profile scene, switching between a read-only view, an edit form and an
 * account-binding panel. The Intent page decides the start: binding alone, the view with the
 * editor opened at once, or the plain view. A finished edit reshows the view panel through
 * onUpdateUser, and Escape presses the back or close button of whichever of those panels is
 * active.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;

public class UIPlayerInfoManager : Scene
{
    public UIPanel panel_playerInfo;
    public UIPanelPlayerInfo panel_show;
    public UIPanelEditPlayerInfo panel_edit;
    public UIPanelAccountBind panel_bind;

    #region MonoBehaviour

    private void Start()
    {
        PublicUIManager.instance.onClickEscape += OnClickEscape;

        onLastBack = LevelManager.GotoStartMenu;
        panel_show.btn_back.onClick.AddListener(LevelManager.GotoStartMenu);
        panel_show.btn_edit.onClick.AddListener(OnClickEdit);

        panel_edit.btn_close.onClick.AddListener(OnClickCloseEdit);
        panel_edit.onUpdateUser = panel_show.Show;

        Intent intent = GetIntent();
        LevelPage page = LevelPage.None;
        if (null != intent)
        {
            page = intent.page;
        }
        switch (page)
        {
            case LevelPage.BindAccount:
                panel_playerInfo.Close();
                panel_bind.Show(GameArchive.GetUser());
                break;
            case LevelPage.Edit:
                panel_bind.Close();
                panel_playerInfo.Show();
                panel_show.SetUser(GameArchive.GetUser());
                // SetUser is called first, because OnClickEdit hands panel_show.user to the
                // editor.
                OnClickEdit();
                break;
            default:
                panel_bind.Close();
                panel_playerInfo.Show();
                OnClickCloseEdit();
                break;
        }
    }

    private void Update()
    {

    }
    #endregion

    #region Event
    void OnClickCloseEdit()
    {
        panel_edit.Close();
        panel_show.Show();
    }

    void OnClickEdit()
    {
        panel_show.Close();
        panel_edit.Show(panel_show.user);
    }

    private void OnClickEscape()
    {
        // Checked in this order, so the binding panel takes priority. If none is active, Escape
        // does nothing.
        if (panel_bind.activeSelf)
        {
            panel_bind.btn_back.onClick.Invoke();
        }
        else if(panel_edit.activeSelf)
        {
            panel_edit.btn_close.onClick.Invoke();
        }
        else if(panel_show.activeSelf)
        {
            panel_show.btn_back.onClick.Invoke();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PublicUIManager.instance.onClickEscape -= OnClickEscape;
    }

    #endregion


}
