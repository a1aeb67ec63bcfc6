/*
 * Exit confirmation panel: OK quits the application, cancel hides the panel, and Show activates it
 * only when it is inactive.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIExit : MonoBehaviour
{
    public Button btn_ok;
    public Button btn_canel;

    public bool activeSelf
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    void Start()
    {
        btn_ok.onClick.AddListener(Exit);
        btn_canel.onClick.AddListener(Close);
    }

    public void Exit()
    {
        // Application.Quit has no effect in the Unity Editor.
        Application.Quit();
    }

    public void Show()
    {
        if (!activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        TweenFinished();
    }

    private void TweenFinished()
    {
        gameObject.SetActive(false);
    }
}
