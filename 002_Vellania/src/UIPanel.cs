/*
 * Wraps a scene panel's GameObject. Show and Close switch it on or off and then notify their
 * listener, while SetActive switches it without notifying anyone. The empty lifecycle methods are
 * there for subclasses to override and chain to through base.
 */
using UnityEngine;

/// <summary>
/// A full panel of a scene. Show raises onShowPanel (a Scene pushes it), Close raises onClose.
/// </summary>
public class UIPanel : MonoBehaviour
{
    public System.Action onClose;
    public System.Action<UIPanel> onShowPanel;

    public bool activeSelf
    {
        get { return gameObject.activeSelf; }
    }

    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        if (onShowPanel != null)
        {
            onShowPanel(this);
        }
    }

    public virtual void Close()
    {
        // The object is switched off before onClose runs, so a listener that checks activeSelf
        // already sees false.
        gameObject.SetActive(false);
        if (onClose != null)
        {
            onClose();
        }
    }

    public virtual void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
