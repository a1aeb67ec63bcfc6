/*
 * Builds the PK screen under an inactive root and activates that root only at the end, so every
 * field assigned here is in place before the screen runs. The list panel gets its three tabs, and
 * each table gets a type and a row template through PKTable and FriendTable. The level panel gets
 * five level toggles. The add-friend controller and the detail panel's cell are swapped for
 * freshly built ones. Every panel is then hidden, so the manager decides which one appears first.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void PKInfoScene()
    {
        // The scene data is set before the screen wakes: every panel hidden until it is pushed.
        GameObject root = new GameObject("PKInfo");
        root.SetActive(false);
        UIPKInfoManager pk = root.AddComponent<UIPKInfoManager>();
        // Row templates go under this inactive holder so they never appear as rows of their own;
        // parenting it to root keeps it in the screen's tree.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(root.transform, false);

        UIPKListManager list = pk.panel_pkList;
        list.pkAPI = pk.pkAPI;
        FriendTabs(list.gameObject, list.tog_invitee, "收到的PK", list.tog_history, "PK记录", list.tog_selectFriend, "发起PK");
        list.panel_inviee.type = PKType.Invitee;
        list.panel_history.type = PKType.History;
        // The waiting list with one friend sits on the select-friend tab.
        list.panel_wait.type = PKType.SelectFriend;
        list.panel_wait.btn_close.text = "关闭";
        // The invitations table and the waiting table both use UIPKInviteeItem rows, while history
        // uses UIPKInfoItem rows.
        PKTable(list.panel_inviee, PKCell<UIPKInviteeItem>(prefabs));
        PKTable(list.panel_history, PKCell<UIPKInfoItem>(prefabs));
        PKTable(list.panel_wait, PKCell<UIPKInviteeItem>(prefabs));

        UIPanelSelectFriendPK select = list.panel_selectFriendPK;
        select.btn_seach.text = "搜索";
        UIPKFriendItem friend = FriendCell<UIPKFriendItem>(prefabs);
        friend.btn_launchPK.text = "挑战";
        FriendTable(select.gridView, select.pullToRefresh, friend);

        UIPanelPKNoRecord noRecord = list.panel_noRecord;
        noRecord.btn_addFriend.text = "添加好友";
        noRecord.btn_refreshFriend.text = "刷新好友";
        noRecord.btn_randomPK.text = "随机PK";
        noRecord.btn_selectFriend.text = "找好友PK";

        // Card levels 1 to 5, as the level toggles' ids.
        UIPanelSelectPKCardLevel level = pk.panel_selectPKCardLevel;
        // Builds one toggle per card level, with the level as its id; for i = 3 the id is 3 and
        // the label is "3级".
        for (int i = 1; i <= 5; i++)
        {
            UIToggleGraphics toggle = new GameObject("tog_level" + i).AddComponent<UIToggleGraphics>();
            toggle.transform.SetParent(level.toggleGroup.transform, false);
            toggle.id = i;
            toggle.text = i + "级";
        }
        level.btn_back.text = "返回";
        level.btn_selectCardLevel.text = "开始PK";

        // The add-friend list, made whole on its own (deeper than the scene's fill) as the Friend scene's.
        Object.DestroyImmediate(pk.addFriendController.gameObject);
        // DestroyImmediate has already removed the old controller, so only the new one built under
        // panel_addFriend is left for the manager to use.
        pk.addFriendController = Prefab<UIAddFriendController>(pk.panel_addFriend.gameObject, "AddFriend");
        UIAddFriendView addFriend = pk.addFriendController.friendView;
        addFriend.btn_seach.text = "查找";
        UIAddFriendCell add = FriendCell<UIAddFriendCell>(prefabs);
        add.btn_add.text = "加好友";
        FriendTable(addFriend.gridView, addFriend.refresh, add);
        pk.panel_showFriend.btn_add.text = "加为好友";
        pk.panel_showFriend.btn_close.text = "关闭";
        // The duel's cell in the detail panel, filled as a prefab of its own (deeper than the scene's fill).
        Object.DestroyImmediate(pk.panel_pkDetail.item.gameObject);
        // The replacement cell is parented to the detail panel with worldPositionStays false, so
        // it keeps its own local layout values.
        pk.panel_pkDetail.item = new GameObject("item").AddComponent<UIPKInfoItem>();
        pk.panel_pkDetail.item.transform.SetParent(pk.panel_pkDetail.transform, false);
        pk.panel_pkDetail.btn_close.text = "关闭";
        pk.panel_pkResult.btn_back.text = "返回";
        pk.panel_pkResult.btn_share.text = "分享";

        // These eleven panels are hidden while the root is still inactive, so none of them shows
        // for even one frame once the root is switched on.
        foreach (UIPanel panel in new UIPanel[] { list, list.panel_inviee, list.panel_history, list.panel_wait, select, noRecord, level, pk.panel_addFriend, pk.panel_showFriend, pk.panel_pkDetail, pk.panel_pkResult })
        {
            panel.gameObject.SetActive(false);
        }
        pk.panel_store.gameObject.SetActive(false);
        pk.panel_share.gameObject.SetActive(false);
        root.SetActive(true);
    }

    /// <summary>
    /// Limits FriendCell to PK row types, so only rows derived from UIPKInfoBaseItem can serve the
    /// PK tables.
    /// </summary>
    static T PKCell<T>(GameObject prefabs) where T : UIPKInfoBaseItem
    {
        return FriendCell<T>(prefabs);
    }

    /// <summary>
    /// Hands a PK list panel's grid and pull-to-refresh view to FriendTable, which uses the given
    /// cell as the table's row.
    /// </summary>
    static void PKTable(UIPanelPKList table, BaseTableViewCell cell)
    {
        FriendTable(table.gridView, table.pullToRefresh, cell);
    }
}
