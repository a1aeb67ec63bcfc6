using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One interaction zone of a card (a subject, or an answer piece) as a toggle laid on the card
/// picture, in the card's coordinates: it sits on its zone's frame, lit while pressed or hovered.
/// </summary>
public class UICardRectToggle : MonoBehaviour
{
    public Toggle toggle;
    /// <summary>
    /// The frame, coloured to mark an error.
    /// </summary>
    public Image image;
    /// <summary>
    /// The piece cut from the card picture (drag cards).
    /// </summary>
    public Image pointImage;
    /// <summary>
    /// Position in its question's list.
    /// </summary>
    public int index;

    private InteractionZone _interactionZone;

    public InteractionZone interactionZone
    {
        get { return _interactionZone; }
        set
        {
            _interactionZone = value;
            toggle.id = value.id;
        }
    }

    /// <summary>
    /// The zone's own frame: where the toggle sits when nothing moved it.
    /// </summary>
    public CardRect zone
    {
        get { return interactionZone.frame; }
    }

    public RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    public Vector2 anchoredPosition
    {
        get { return rectTransform.anchoredPosition; }
        set { rectTransform.anchoredPosition = value; }
    }

    /// <summary>
    /// The area it covers now, in the card's coordinates.
    /// </summary>
    public Rect rect
    {
        get
        {
            Vector2 size = rectTransform.sizeDelta;
            return new Rect(anchoredPosition - size * 0.5f, size);
        }
    }

    /// <summary>
    /// Lays the toggle on its zone's frame.
    /// </summary>
    public void SetZone(InteractionZone zone, int index)
    {
        interactionZone = zone;
        this.index = index;
        rectTransform.sizeDelta = zone.frame.rect.size;
        anchoredPosition = zone.frame.pivot;
        pointImage.rectTransform.sizeDelta = zone.attract.rect.size;
        image.enabled = false;
        SetPointActive(false);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetPointActive(bool active)
    {
        pointImage.gameObject.SetActive(active);
    }
}
