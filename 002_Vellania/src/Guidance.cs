/*
 * Animates a pointer image that demonstrates either a tap or a drag, advanced each frame from
 * Update. Click and Drop reset the timers, store the positions and assign the state outright, so
 * only one kind of hint runs at a time. ClickUpdate and DropUpdate count timers down and call
 * Hover, Down and Up, which swap the pointer sprite and replace the phase bit. The ripple, pointer
 * and line images are shown or hidden as each phase starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Guidance : UnityEngine.UI.UIView
{
    /// <summary>
    /// Bits combined in one field: Click or Drop marks the hint kind, while Flag, Hover, Down and
    /// Up mark the phase within it; IsState is true when any requested bit is set.
    /// </summary>
    [Flags]
    protected enum State
    {
        None = 0, Click = 1, Drop = 2, Down = 4, Up = 8, Hover = 16, Flag = 32
    }

    public RectTransform rect_ripple;
    public Image img_pointer;
    public Sprite spr_up;
    public Sprite spr_down;
    public Image img_line;

    /// <summary>
    /// Timers count down in unscaled seconds, so hints keep moving while Time.timeScale is zero; a
    /// phase ends on the first frame its timer is at or below zero.
    /// </summary>
    public float clickTimer;
    public float clickInterval = 0.25f;
    public float dropTimer;
    public float dropInterval = 2;
    public float hoverTimer;
    public float hoverInterval = 0.5f;
    public float flagTimer;
    public float flagInterval = 1f;
    public float loopWaitTimer;
    public float loopWaitInterval = 1f;
    protected State state;
    protected Vector2 startPos;
    protected Vector2 endPos;
    protected Vector2 dropDir;
    protected Vector2 dropPos;
    
    public bool isLoop;
    
    void Update()
    {
        ClickUpdate();
        DropUpdate();
    }

    protected void ClickUpdate()
    {
        if (IsState(State.Click)) {
            // Phases are tested in the order Flag, Hover, Down, so one advances per frame: with
            // the defaults the ripple shows alone for about 1 second, then the pointer hovers
            // about 0.5 seconds before pressing.
            if (IsState(State.Flag)) {
                if (flagTimer > 0) {
                    flagTimer -= Time.unscaledDeltaTime;
                } else {
                    Hover(startPos);
                    CancelState(State.Flag);
                }
            } else if (IsState(State.Hover)) {
                if (hoverTimer > 0) {
                    hoverTimer -= Time.unscaledDeltaTime;
                } else {
                    Down();
                }
            } else if (IsState(State.Down)) {
                if (clickTimer > 0) {
                    clickTimer -= Time.unscaledDeltaTime;
                } else {
                    Up();
                    // A one-shot click clears Click and stops; a looping one keeps Click with only
                    // Up set, which reaches the wait branch below.
                    if (!isLoop) {
                        CancelState(State.Click);
                    }
                }
            } else if (isLoop) {
                if (loopWaitTimer > 0) {
                    loopWaitTimer -= Time.unscaledDeltaTime;
                } else {
                    // Restarting hides the pointer and brings Flag back with twice flagInterval,
                    // so later pauses are longer than the first; the ripple is not hidden here and
                    // stays visible.
                    hoverTimer = hoverInterval;
                    clickTimer = clickInterval;
                    loopWaitTimer = loopWaitInterval;
                    flagTimer = flagInterval * 2;
                    SetPointerActive(false);
                    AddState(State.Flag);
                }
            }
        }
    }
    protected void DropUpdate()
    {
        if (IsState(State.Drop)) {
            if (IsState(State.Hover)) {
                if (hoverTimer > 0) {
                    hoverTimer -= Time.unscaledDeltaTime;
                } else {
                    Down();
                    SetLineActive(true);
                    DrawLine(startPos, startPos);
                }
            } else if (IsState(State.Down)) {
                if (dropTimer > 0) {
                    dropTimer -= Time.unscaledDeltaTime;

                    // Linear interpolation by elapsed fraction: with dropInterval 2 and dropTimer
                    // 0.5 left, the factor is 1 - 0.25 = 0.75, three quarters of the way from
                    // start to end.
                    dropPos = startPos + dropDir * (1 - dropTimer / dropInterval);
                    Droping(dropPos);
                } else {
                    Droping(endPos);
                    Up();
                    if (!isLoop) {
                        CancelState(State.Drop);
                    }
                }
            } else if (isLoop) {
                if (loopWaitTimer > 0) {
                    loopWaitTimer -= Time.unscaledDeltaTime;
                } else {
                    dropTimer = dropInterval;
                    hoverTimer = hoverInterval;
                    loopWaitTimer = loopWaitInterval;
                    SetLineActive(false);
                    Hover(startPos);
                }
            }
        }
    }
    public void Click(Vector2 pos, bool loop = false)
    {
        // Replacing the whole state stops any Drop hint; the ripple appears at pos at once while
        // the pointer waits out the Flag delay.
        state = State.Click|State.Flag;
        clickTimer = clickInterval;
        hoverTimer = hoverInterval;
        flagTimer = flagInterval;
        loopWaitTimer = loopWaitInterval;
        startPos = pos;
        isLoop = loop;

        SetLineActive(false);
        SetFlagPosition(pos);
        SetPointerActive(false);
    }
    public void Drop(Vector2 start, Vector2 end, bool loop = false)
    {
        state = State.Drop;
        dropTimer = dropInterval;
        hoverTimer = hoverInterval;
        loopWaitTimer = loopWaitInterval;
        startPos = start;
        endPos = end;
        dropDir = end - start;
        isLoop = loop;

        SetLineActive(false);
        SetFlagActive(false);
        Hover(start);
    }
    public void Cancel()
    {
        // Stops both update loops but leaves the pointer, line and ripple visible or hidden as
        // they were.
        state = State.None;
    }
    protected void Droping(Vector2 pos)
    {
        img_pointer.rectTransform.anchoredPosition = pos;
        DrawLineEnd(pos);
    }
    protected void Down(Vector2 pos) {
        img_pointer.rectTransform.anchoredPosition = pos;
        Down();
    }
    /// <summary>
    /// Down, Up and Hover each show the pointer, set its sprite and leave exactly one of the Down,
    /// Up and Hover bits set, keeping Click, Drop and Flag.
    /// </summary>
    protected void Down()
    {
        SetPointerActive(true);
        img_pointer.overrideSprite = spr_down;
        CancelState(State.Up);
        CancelState(State.Hover);
        AddState(State.Down);
    }
    protected void Up(Vector2 pos)
    {
        img_pointer.rectTransform.anchoredPosition = pos;
        Up();
    }
    protected void Up()
    {
        SetPointerActive(true);
        img_pointer.overrideSprite = spr_up;
        CancelState(State.Down);
        CancelState(State.Hover);
        AddState(State.Up);
    }
    protected void Hover(Vector2 pos)
    {
        img_pointer.rectTransform.anchoredPosition = pos;
        Hover();
    }
    protected void Hover()
    {
        SetPointerActive(true);
        img_pointer.overrideSprite = spr_up;
        CancelState(State.Down);
        CancelState(State.Up);
        AddState(State.Hover);
    }
    protected void DrawLineStart(Vector2 pos)
    {
        img_line.rectTransform.anchoredPosition = pos;
    }
    protected void DrawLineEnd(Vector2 pos)
    {
        Vector2 start = img_line.rectTransform.anchoredPosition;
        img_line.rectTransform.sizeDelta = new Vector2(Vector2.Distance(start, pos), 4);
        Vector2 dir = pos - start;
        // Vector2.Angle is unsigned, 0 to 180, so the sign of dir.y picks the side: dir (0, -3)
        // gives 90 times -1 = -90 degrees.
        img_line.rectTransform.localEulerAngles = new Vector3(0, 0, (Mathf.Sign(dir.y) * Vector2.Angle(Vector2.right, dir)));
    }
    protected void DrawLine(Vector2 start, Vector2 end)
    {
        DrawLineStart(start);
        DrawLineEnd(end);
    }
    public void SetLineActive(bool isActive)
    {
        if (img_line.gameObject.activeSelf != isActive) {
            img_line.gameObject.SetActive(isActive);
        }
    }
    public void SetPointerActive(bool isActive)
    {
        if (img_pointer.gameObject.activeSelf != isActive) {
            img_pointer.gameObject.SetActive(isActive);
        }
    }
    public void SetFlagPosition(Vector2 pos)
    {
        SetFlagActive(true);
        rect_ripple.anchoredPosition = pos;
    }
    public void SetFlagActive(bool isActive)
    {
        if (rect_ripple.gameObject.activeSelf != isActive) {
            rect_ripple.gameObject.SetActive(isActive);
        }
    }
    protected void CancelState(State cancel)
    {
        state &= ~cancel;
    }
    protected void AddState(State addState)
    {
        state |= addState;
    }
    protected bool IsState(State isState)
    {
        return ((state & isState) != 0);
    }
}
