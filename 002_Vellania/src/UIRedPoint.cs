using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Badge on a menu button: hidden, a dot alone, or a dot with a count.
/// </summary>
public class UIRedPoint : MonoBehaviour
{
    public Text txt_count;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowOnlyPoint()
    {
        gameObject.SetActive(true);
        txt_count.gameObject.SetActive(false);
    }

    public void ShowText(string text)
    {
        gameObject.SetActive(true);
        txt_count.gameObject.SetActive(true);
        txt_count.text = text;
    }
}
