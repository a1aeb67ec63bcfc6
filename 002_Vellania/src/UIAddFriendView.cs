/*
 * Holds the search field, search button and pull-to-refresh for friend search.
 */
using UnityEngine.UI;

public class UIAddFriendView : UIGridView
{
    public UIPullToRefresh refresh;
    public InputField inp_seach;
    public Button btn_seach;
}
