/*
 * Draws a straight segment as a stretched, rotated Image, optionally tied to two zones whose
 * pivots give its ends. The rect's anchored position is the begin point. The end point is stored,
 * and each time it is set the rect's width and rotation are recomputed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILine : MonoBehaviour
{
    private Image _img_line;
    public Image img_begin;
    public Image img_end;
    [SerializeField]
    private UICardRectToggle _beginZone;
    [SerializeField]
    private UICardRectToggle _endZone;
    private Vector2 _endPoint;

    public Image line
    {
        get
        {
            return _img_line ?? (_img_line = GetComponent<Image>());
        }
    }

    public RectTransform rectTransform
    {
        get
        {
            return line.rectTransform;
        }
    }

    void Start()
    {

    }

    public UICardRectToggle beginZone
    {
        get
        {
            return _beginZone;
        }
        set
        {
            _beginZone = value;
            // Moves the begin end to the zone's pivot; the value must not be null.
            beginPoint = value.zone.pivot;
        }
    }

    public UICardRectToggle endZone
    {
        get
        {
            return _endZone;
        }
        set
        {
            _endZone = value;
            endPoint = value.zone.pivot;
        }
    }

    public Vector2 beginPoint
    {
        get
        {
            return rectTransform.anchoredPosition;
        }
        set
        {
            rectTransform.anchoredPosition = value;
        }
    }

    public float width
    {
        get
        {
            return rectTransform.sizeDelta.y;
        }
        set
        {
            rectTransform.sizeDelta = new Vector2(line.rectTransform.sizeDelta.x, value);
        }
    }

    public Color color
    {
        get
        {
            return line.color;
        }
        set
        {
            line.color = value;
            img_begin.color = color;
            img_end.color = color;
        }
    }

    public float length
    {
        get
        {
            return Vector2.Distance(beginPoint, endPoint);
        }
        set
        {
            // The length becomes the rect's x size, and the rotation is the angle from +x to the
            // direction, signed by its y. Begin (0,0) and end (3,4) give length 5 and 53.13
            // degrees; end (3,-4) gives -53.13.
            rectTransform.sizeDelta = new Vector2(value, width);
            Vector2 dir = endPoint - beginPoint;
            rectTransform.localEulerAngles = new Vector3(0, 0, Vector2.Angle(Vector2.right, dir) * Mathf.Sign(dir.y));
        }
    }

    public Vector2 endPoint
    {
        get
        {
            return _endPoint;
        }
        set
        {
            _endPoint = value;
            // Reassigning length reapplies size and rotation for the new end. Set beginPoint
            // first, since moving the begin alone does not recompute them.
            length = length;
        }
    }
}
