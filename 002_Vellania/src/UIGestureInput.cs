/*
 * Turns a drag on a UI element into left or right swipe callbacks. The decision is made only when
 * the drag ends, from the horizontal part of eventData.delta.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using UnityEngine;

public class UIGestureInput : UIView, IDragHandler, IEndDragHandler
{

    public Action onLeft;
    public Action onRight;

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {

    }

    /// <summary>
    /// Left empty, but implementing IDragHandler is what makes the EventSystem treat this object as
    /// the drag target, which is needed for OnEndDrag to be sent.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// delta is the last pointer movement, not the total drag. Below -1 fires onLeft, above 1 fires
    /// onRight, and anything from -1 to 1 fires nothing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.delta.x < -1)
        {
            if (onLeft != null)
            {
                onLeft();
            }
        }
        else if (eventData.delta.x > 1)
        {
            if (onRight != null)
            {
                onRight();
            }
        }
    }
}
