using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of a scene that stacks panels: the panel on top is shown, the others are hidden; back pops
/// one panel, and with nothing left to pop it calls onLastBack.
/// </summary>
public class Scene : MonoBehaviour
{
    protected Stack<UIPanel> panelStack = new Stack<UIPanel>();
    protected System.Action onLastBack;

    private UIPanel backgroundPanel;
    private Intent intent;

    protected virtual void Awake()
    {
        // The intent LevelManager gave when it loaded this scene; null when opened without one.
        intent = LevelManager.TakeIntent();
    }

    protected virtual void OnDestroy()
    {
    }

    public Intent GetIntent()
    {
        return intent;
    }

    /// <summary>
    /// The panel shown under the stack when the stack is empty.
    /// </summary>
    public void SetBackgroundPanel(UIPanel panel)
    {
        backgroundPanel = panel;
    }

    public void PushAndHideCurrent(UIPanel panel)
    {
        UIPanel current = panelStack.Count > 0 ? panelStack.Peek() : backgroundPanel;
        if (current != panel)
        {
            if (current != null)
            {
                current.SetActive(false);
            }
            panelStack.Push(panel);
        }
        panel.SetActive(true);
    }

    /// <summary>
    /// Hides and removes the top panel. Returns false, removing nothing, when no panel would be left
    /// to show.
    /// </summary>
    public bool Pop()
    {
        if (panelStack.Count == 0 || (panelStack.Count == 1 && backgroundPanel == null))
        {
            return false;
        }
        panelStack.Pop().SetActive(false);
        return true;
    }

    /// <summary>
    /// Shows or hides the top panel (the background panel when the stack is empty).
    /// </summary>
    public void Peek(bool active)
    {
        UIPanel panel = panelStack.Count > 0 ? panelStack.Peek() : backgroundPanel;
        if (panel != null)
        {
            panel.SetActive(active);
        }
    }

    protected virtual void OnClickBack()
    {
        if (Pop())
        {
            Peek(true);
        }
        else if (onLastBack != null)
        {
            onLastBack();
        }
    }
}
