using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The input layer of one kind of card (click, drag, line) laid over the card picture: it takes
/// the pointer in the card's coordinates, finds the zones under it, and records each answer in the
/// question's model (SubjectItem.myAnswer), telling onAddAnswer / onRemoveAnswer.
/// </summary>
public class UICardTypeBase : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// The card it lies on (set by the card, not by the scene).
    /// </summary>
    [NonSerialized]
    public UICardDetail card;

    protected Vector2 beginPoint;
    protected Vector2 endPoint;
    protected UICardRectToggle beginZone;
    protected UICardRectToggle endZone;
    protected UICardRectToggle currentRectToggle;
    protected UICardRectToggle prevRectToggle;
    protected OperationType operationType;

    /// <summary>
    /// (subject, answer) of each answer recorded / taken back.
    /// </summary>
    public event Action<UICardRectToggle, UICardRectToggle> onAddAnswer;
    public event Action<UICardRectToggle, UICardRectToggle> onRemoveAnswer;

    public RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// The first zone containing the point becomes currentRectToggle and lights up.
    /// </summary>
    public bool CheckInCardRect(List<UICardRectToggle> zones, Vector2 point)
    {
        for (int i = 0; i < zones.Count; i++)
        {
            if (zones[i].gameObject.activeSelf && zones[i].rect.Contains(point))
            {
                currentRectToggle = zones[i];
                currentRectToggle.toggle.isOn = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The zone that the rect overlaps most becomes currentRectToggle and lights up.
    /// </summary>
    public bool CheckInCardRectMaxArea(List<UICardRectToggle> zones, Rect rect)
    {
        float maxArea = 0;
        UICardRectToggle found = null;
        for (int i = 0; i < zones.Count; i++)
        {
            Rect zone = zones[i].rect;
            float width = Mathf.Min(zone.xMax, rect.xMax) - Mathf.Max(zone.xMin, rect.xMin);
            float height = Mathf.Min(zone.yMax, rect.yMax) - Mathf.Max(zone.yMin, rect.yMin);
            if (width > 0 && height > 0 && width * height > maxArea)
            {
                maxArea = width * height;
                found = zones[i];
            }
        }
        if (found == null)
        {
            return false;
        }
        currentRectToggle = found;
        currentRectToggle.toggle.isOn = true;
        return true;
    }

    public UICardRectToggle GetUICardRectToggle(List<UICardRectToggle> zones, int id)
    {
        return zones.Find(x => x.interactionZone.id == id);
    }

    /// <summary>
    /// The subject's model: the item at the subject's place in its question.
    /// </summary>
    protected SubjectItem GetSubjectItem(UICardRectToggle subject)
    {
        foreach (UIQuestion question in card.questionList)
        {
            int i = question.subjectItems.IndexOf(subject);
            if (i >= 0)
            {
                return question.model.subjectItems[i];
            }
        }
        return null;
    }

    protected void AddAnswer(UICardRectToggle subject, UICardRectToggle answer)
    {
        SubjectItem item = GetSubjectItem(subject);
        if (item.myAnswer == null)
        {
            item.myAnswer = new List<int>();
        }
        item.myAnswer.Add(answer.interactionZone.id);
        if (onAddAnswer != null)
        {
            onAddAnswer(subject, answer);
        }
    }

    protected void RemoveAnswer(UICardRectToggle subject, UICardRectToggle answer)
    {
        SubjectItem item = GetSubjectItem(subject);
        if (item == null || item.myAnswer == null || !item.myAnswer.Remove(answer.interactionZone.id))
        {
            return;
        }
        if (onRemoveAnswer != null)
        {
            onRemoveAnswer(subject, answer);
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Marks the wrong answers found by the last check.
    /// </summary>
    public virtual void ShowErrorAnswer()
    {
    }

    public virtual void CloseErrorAnswer()
    {
    }

    /// <summary>
    /// Puts the index-th right answer of the current question on the card.
    /// </summary>
    public virtual void ShowRightAnswer(int index)
    {
    }

    /// <summary>
    /// Takes every answer back.
    /// </summary>
    public virtual void Restore()
    {
    }
}
