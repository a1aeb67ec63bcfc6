using System;
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One duel opened from a push or a link: its cell (both players, the buttons for its state) and a
/// close button.
/// </summary>
public class UIPanelPKDetail : UIPanel
{
    public UIPKInfoItem item;
    public Button btn_close;

    public Action<User, GameUser> onClickUser;
    public Action<PKInfo> onClickContinue;
    public Action<PKInfo> onClickAgain;
    public Action<PKInfo> onClickShow;
    public Action<PKInfo, PKStatus> onClickUpdateStatus;

    private Action closeAction;

    protected override void Start()
    {
        base.Start();
        btn_close.onClick.AddListener(OnClickClose);
    }

    public void SetCloseAction(Action action)
    {
        closeAction = action;
    }

    public void SetModel(PKInfo info, PKType type)
    {
        item.onClickUser = onClickUser;
        item.onClickContinue = onClickContinue;
        item.onClickAgain = onClickAgain;
        item.onClickShow = onClickShow;
        item.onClickUpdateStatus = onClickUpdateStatus;
        item.SetModel(info, type);
    }

    private void OnClickClose()
    {
        if (closeAction != null)
        {
            closeAction();
        }
    }
}
