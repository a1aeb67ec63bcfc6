using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A message box: title, message, an optional icon with its text, and up to two buttons. A button
/// hides the box, then runs its action.
/// </summary>
public class UIAlert : MonoBehaviour
{
    public Text txt_title;
    public Text txt_message;
    public Image img_icon;
    public Text txt_icon;
    public Button btn_yes;
    public Button btn_no;

    public bool activeSelf
    {
        get { return gameObject.activeSelf; }
    }

    public void SetMessage(string title, string message)
    {
        txt_title.text = title;
        txt_title.gameObject.SetActive(!string.IsNullOrEmpty(title));
        txt_message.text = message;
    }

    /// <summary>
    /// Alignment of the message text for the next alert only: hiding restores the centred default.
    /// </summary>
    public void SetMessageTextAlignment(TextAnchor alignment)
    {
        txt_message.alignment = alignment;
    }

    /// <summary>
    /// An icon with its text; a null icon and empty text hide both.
    /// </summary>
    public void SetIcon(Sprite icon, string message)
    {
        img_icon.sprite = icon;
        txt_icon.text = message;
        img_icon.gameObject.SetActive(icon != null);
        txt_icon.gameObject.SetActive(!string.IsNullOrEmpty(message));
    }

    public void SetButtons(bool show1, UnityAction act1, string name1, bool show2, UnityAction act2, string name2)
    {
        SetButton(btn_yes, show1, act1, name1);
        SetButton(btn_no, show2, act2, name2);
    }

    private void SetButton(Button button, bool show, UnityAction action, string name)
    {
        button.text = name;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            Hide();
            if (action != null)
            {
                action();
            }
        });
        button.gameObject.SetActive(show);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        txt_message.alignment = TextAnchor.MiddleCenter;
    }
}
