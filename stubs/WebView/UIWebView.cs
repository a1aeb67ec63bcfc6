// Stand-in for the web view plugin's UIWebView (a native browser view over the game): only the members the game calls; the loaded HTML shows as text (tags left out) on the text screen while the view is visible.
using System.Text.RegularExpressions;
using UnityEngine;

public partial class UIWebView : MonoBehaviour, IScreenText
{
    bool visible = true;

    /// <summary>The HTML last loaded.</summary>
    public string html { get; private set; }

    public string ScreenText
    {
        get { return visible && html != null ? Regex.Replace(html, "<[^>]*>", string.Empty) : null; }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetVisibility(bool visibility)
    {
        visible = visibility;
    }

    public void LoadHtmlString(string htmlString)
    {
        html = htmlString;
    }
}
