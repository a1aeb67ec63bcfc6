/*
 * Base table cell for one PK record. SetModel finds whether the local user is sponsor or invitee.
 * From the result status, match status and each side's answer time it then sets text, visibility,
 * clickability, click handler and position for up to three buttons (an A/B pair and a single state
 * button), plus a red marker. Any of these may be absent in a subclass prefab, so each helper
 * skips null. Every click handler raises the base cell's onInteraction before its own callback.
 * Subclasses call base.SetModel first, then read myPKType and isShowPKState to lay out the rest.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Model;

public class UIPKInfoBaseItem : UITableViewCell
{
    /// <summary>
    /// Recomputed by each SetModel from the model and the local user id.
    /// </summary>
    public PKType myPKType;
    [SerializeField]
    private Button btn_a;
    [SerializeField]
    private Button btn_b;

    /// <summary>
    /// PK结束/继续PK/失效
    /// </summary>
    [SerializeField]
    protected Button btn_pkState;

    [SerializeField]
    protected Image img_red;

    public PKInfo model;

    public Action<PKInfo, PKStatus> onClickUpdateStatus;
    public Action<PKInfo> onClickAgain;
    public Action<PKInfo> onClickShow;
    public Action<PKInfo> onClickContinue;

    public Action<User, GameUser> onClickUser;

    /// <summary>
    /// Tells a subclass whether to show the state button. In the non-expired path it starts true
    /// only when btn_a is absent. The invitee's pending branch forces it false, and the in-progress
    /// and ended branches force it true.
    /// </summary>
    protected bool isShowPKState;

    /// <summary>
    /// Prefab positions of the pair, captured in Awake and restored by SetButtonABPos, because
    /// single-button branches move btn_a to its anchor.
    /// </summary>
    private Vector2 pos_btn_a;
    private Vector2 pos_btn_b;

    protected override void Awake()
    {
        base.Awake();
        if (btn_a != null)
        {
            pos_btn_a = btn_a.rectTransform.anchoredPosition;
        }

        if (btn_b != null)
        {
            pos_btn_b = btn_b.rectTransform.anchoredPosition;
        }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="info"></param>
    /// <param name="listType">当前列表类型</param>
    public virtual void SetModel(PKInfo info, PKType listType)
    {
        this.model = info;
        this.myPKType = model.GetPKType(GameArchive.GetUserId());
        bool isShowRed = false;

        // Expired records ignore the match status. The state button is disabled and loses its
        // handler, and both A and B are hidden.
        if (model.resultStatus == PKResultStatus.Expired)
        {
            if (btn_pkState != null)
            {
                btn_pkState.text = "已失效";
            }
            this.SetButtonInteractable(btn_pkState, false);
            this.ShowButton(btn_a, btn_b, false, false);
        }
        else
        {
            this.isShowPKState = btn_a == null;

            switch (model.status)
            {
                case PKStatus.waiting:
                    // The invitee of a waiting match gets accept on A and ignore on B, both at
                    // their prefab positions, with the state button disabled.
                    if (myPKType == PKType.Invitee)
                    {
                        // A pending challenge for the invitee is marked red in the typed lists;
                        // only the list with type All labels it as in progress instead.
                        if (listType != PKType.All)
                        {
                            isShowRed = true;
                        }
                        else if (btn_pkState != null)
                        {
                            btn_pkState.text = "进行中…";
                        }
                        this.isShowPKState = false;

                        if (btn_a != null)
                        {
                            btn_a.text = "接受PK";
                        }

                        if (btn_b != null)
                        {
                            btn_b.text = "忽略";
                        }

                        SetButtonInteractable(btn_pkState, false);
                        SetButtonABPos();
                        ShowButton(btn_a, btn_b, true, true, OnClickAccept, OnClickIgnore);
                    }
                    else if (model.sponsorAnswerRecord.useTime <= 0)
                    {
                        if (btn_a != null)
                        {
                            btn_a.text = "继续PK";
                        }

                        if (btn_pkState != null)
                        {
                            btn_pkState.text = "继续PK";
                        }
                        SetButtonInteractable(btn_pkState, true, OnClickContinue);
                        ShowButton(btn_a, btn_b, true, false, OnClickContinue, null);
                        SetButtonPos(btn_a);
                    }
                    else
                    {
                        ShowButton(btn_a, btn_b, false, false);
                        if (btn_pkState != null)
                        {
                            btn_pkState.text = "进行中…";
                        }
                        SetButtonInteractable(btn_pkState, false);
                        this.isShowPKState = true;
                    }

                    if (model.id == 477)
                    {
                        Debug.Log("对战:" + isShowRed);
                    }

                    break;
                case PKStatus.continuing:
                    // Both sides have a positive answer time, so the result is out. A and the
                    // state button open the record, B starts a new challenge, and the red marker
                    // shows until the result is read.
                    if (model.inviteeAnswerRecord.useTime > 0 && model.sponsorAnswerRecord.useTime > 0)
                    {
                        isShowRed = !model.isResultRead;
                        if (btn_a != null)
                        {
                            btn_a.text = "查看";
                        }

                        if (btn_b != null)
                        {
                            btn_b.text = "重新PK";
                        }

                        if (btn_pkState != null)
                        {
                            btn_pkState.text = "对战记录";
                        }
                        SetButtonInteractable(btn_pkState, true, OnClickShow);
                        SetButtonABPos();
                        ShowButton(btn_a, btn_b, true, true, OnClickShow, OnClickAgain);
                    }
                    else if (myPKType == PKType.Invitee)
                    {
                        if (model.inviteeAnswerRecord.useTime > 0)
                        {
                            ShowButton(btn_a, btn_b, false, false);
                            if (btn_pkState != null)
                            {
                                btn_pkState.text = "进行中…";
                            }
                            SetButtonInteractable(btn_pkState, false);
                            this.isShowPKState = true;
                        }
                        else
                        {
                            if (btn_a != null)
                            {
                                btn_a.text = "继续PK";
                            }

                            if (btn_pkState != null)
                            {
                                btn_pkState.text = "继续PK";
                            }
                            SetButtonInteractable(btn_pkState, true, OnClickContinue);
                            ShowButton(btn_a, btn_b, true, false, OnClickContinue, null);
                            SetButtonPos(btn_a);
                        }

                    }
                    else if (model.sponsorAnswerRecord.useTime > 0)
                    {
                        ShowButton(btn_a, btn_b, false, false);
                        if (btn_pkState != null)
                        {
                            btn_pkState.text = "进行中…";
                        }
                        SetButtonInteractable(btn_pkState, false);
                        this.isShowPKState = true;
                    }
                    else
                    {
                        if (btn_a != null)
                        {
                            btn_a.text = "继续PK";
                        }

                        if (btn_pkState != null)
                        {
                            btn_pkState.text = "继续PK";
                        }
                        SetButtonInteractable(btn_pkState, true, OnClickContinue);
                        ShowButton(btn_a, btn_b, true, false, OnClickContinue, null);
                        SetButtonPos(btn_a);
                    }
                    break;
                // Any other status, such as ignore, shows the ended label with no actions.
                default:
                    ShowButton(btn_a, btn_b, false, false);
                    if (btn_pkState != null)
                    {
                        btn_pkState.text = "已结束";
                    }
                    this.SetButtonInteractable(btn_pkState, false);
                    this.isShowPKState = true;
                    break;
            }
        }

        // The marker is set on every call, so a reused cell drops the marker of a previous record.
        if (img_red != null)
        {
            img_red.enabled = isShowRed;
        }
    }

    /// <summary>
    /// Accepting requests the continuing status through onClickUpdateStatus. Ignoring does the same
    /// with the ignore status.
    /// </summary>
    protected void OnClickAccept()
    {
        if (onInteraction != null)
        {
            onInteraction(this);
        }

        if (onClickUpdateStatus != null)
        {
            onClickUpdateStatus(model, PKStatus.continuing);
        }
    }

    /// <summary>
    /// Every handler reads model at tap time, so it acts on the record last passed to SetModel.
    /// </summary>
    protected void OnClickContinue()
    {
        if (onInteraction != null)
        {
            onInteraction(this);
        }

        if (onClickContinue != null)
        {
            onClickContinue(model);
        }
    }

    protected void OnClickIgnore()
    {
        if (onInteraction != null)
        {
            onInteraction(this);
        }

        if (onClickUpdateStatus != null)
        {
            onClickUpdateStatus(model, PKStatus.ignore);
        }
    }

    protected void OnClickAgain()
    {
        if (onInteraction != null)
        {
            onInteraction(this);
        }

        if (onClickAgain != null)
        {
            onClickAgain(model);
        }
    }

    protected void OnClickShow()
    {
        if (onInteraction != null)
        {
            onInteraction(this);
        }

        if (onClickShow != null)
        {
            onClickShow(model);
        }
    }

    /// <summary>
    /// Called by subclasses for avatar taps. The GameUser is null for the opponent.
    /// </summary>
    protected void OnClickUser(User user, GameUser gameUser)
    {
        if (onInteraction != null)
        {
            onInteraction(this);
        }

        if (onClickUser != null)
        {
            onClickUser(user, gameUser);
        }
    }

    #region ButtonUtil

    /// <summary>
    /// Applies visibility and a handler to each button of the pair. Callers pass no handler for a
    /// button they hide.
    /// </summary>
    private void ShowButton(Button btn1, Button btn2,
        bool isShow1 = true, bool isShow2 = true,
        UnityAction action1 = null, UnityAction action2 = null)
    {
        SetButtonAction(btn1, isShow1, action1);
        SetButtonAction(btn2, isShow2, action2);
    }

    private void SetButtonAction(Button btn, bool isShow, UnityAction action)
    {
        if (btn == null)
        {
            return;
        }

        // SetActive is called only when the state actually changes.
        if (btn.gameObject.activeSelf != isShow)
        {
            btn.gameObject.SetActive(isShow);
        }

        // Listeners are cleared every time because SetModel can run many times on one cell.
        // Otherwise they would stack, and one tap would also run older handlers.
        btn.onClick.RemoveAllListeners();
        if (action != null)
        {
            btn.onClick.AddListener(action);
        }
    }

    private void SetButtonInteractable(Button btn, bool interactable, UnityAction action = null)
    {
        if (btn == null)
        {
            return;
        }

        if (btn.interactable != interactable)
        {
            btn.interactable = interactable;
        }

        // This also clears listeners, so a disabled state button keeps no stale handler.
        btn.onClick.RemoveAllListeners();
        if (action != null)
        {
            btn.onClick.AddListener(action);
        }
    }

    /// <summary>
    /// Restores both buttons to their Awake positions, undoing a previous single-button layout.
    /// </summary>
    protected void SetButtonABPos()
    {
        SetButtonPos(btn_a, pos_btn_a);
        SetButtonPos(btn_b, pos_btn_b);
    }

    /// <summary>
    /// Moves the button onto its anchor point; used when A stands alone.
    /// </summary>
    protected void SetButtonPos(Button btn)
    {
        if (btn == null)
        {
            return;
        }
        SetButtonPos(btn, Vector2.zero);
    }

    protected void SetButtonPos(Button btn, Vector2 pos)
    {
        if (btn == null)
        {
            return;
        }
        btn.rectTransform.anchoredPosition = pos;
    }

    #endregion
}
