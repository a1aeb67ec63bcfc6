/*
 * Keeps a stack of view controllers and shows only the top one's view. Pushing hides the current
 * top before showing the new one, and popping hides the removed view and shows the one below
 * again. Start and OnDestroy are empty virtual hooks for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stack of view controllers: only the top one's view is shown.
/// </summary>
public class NavigationController : MonoBehaviour
{
    private readonly Stack<ViewController> controllers = new Stack<ViewController>();

    public int viewControllerCount
    {
        get { return controllers.Count; }
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public void PushViewController(ViewController controller)
    {
        if (controllers.Count > 0)
        {
            controllers.Peek().view.SetActive(false);
        }
        controllers.Push(controller);
        controller.view.SetActive(true);
    }

    public void PopViewController()
    {
        // Popping an empty stack does nothing, so an extra back press is harmless.
        if (controllers.Count == 0)
        {
            return;
        }
        controllers.Pop().view.SetActive(false);
        if (controllers.Count > 0)
        {
            controllers.Peek().view.SetActive(true);
        }
    }
}
