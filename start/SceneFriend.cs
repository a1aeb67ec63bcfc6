/*
 * Builds the friend screen under an inactive root, so every field below is set before the managers
 * wake, then activates it at the end. FriendTabs groups and labels each tab bar's toggles. Each
 * list gets a cell prefab from FriendCell, parented under the inactive prefabs object, and its
 * size from FriendTable.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void FriendScene()
    {
        // The scene data is set before the screen wakes: every panel hidden until its tab is on.
        GameObject root = new GameObject("Friend");
        root.SetActive(false);
        UIFriendManager friend = root.AddComponent<UIFriendManager>();
        // The cell prefabs, kept out of the shown scene.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(root.transform, false);

        friend.btn_back.text = "返回";
        // The three main tabs share one group on the root; the friend sub-tabs below get a
        // separate group on group_friend, so choosing one of them does not switch off the friend
        // tab.
        FriendTabs(root, friend.tog_ranking, "排行榜", friend.tog_friend, "好友", friend.tog_invite, "邀请好友");
        friend.tog_myFriend.transform.SetParent(friend.group_friend.transform, false);
        friend.tog_addFriend.transform.SetParent(friend.group_friend.transform, false);
        FriendTabs(friend.group_friend, friend.tog_myFriend, "我的好友", friend.tog_addFriend, "添加好友");
        friend.group_friend.SetActive(false);

        UIPanelMyFriend myFriend = friend.panel_myFriend;
        myFriend.btn_seach.text = "搜索";
        FriendTable(myFriend.gridView, myFriend.pullToRefresh, FriendCell<UIMyFriendItem>(prefabs));

        UIPanelAddFriend addFriend = friend.panel_addFriend;
        addFriend.btn_seach.text = "查找";
        // The add button is labelled on the prefab itself.
        UIAddFriend add = FriendCell<UIAddFriend>(prefabs);
        add.btn_add.text = "加好友";
        FriendTable(addFriend.gridView, addFriend.pullToRefresh, add);

        UIPanelShowFriend show = friend.panel_friendShow;
        show.btn_add.text = "加为好友";
        show.btn_close.text = "关闭";

        UIPanelInvite invite = friend.panel_invite;
        invite.btn_weixin.text = "微信";
        invite.btn_qq.text = "QQ";
        invite.txt_share.text = "我在岛上学数学、闯关卡，快来和我一起玩吧！";

        UIRankingManager ranking = friend.panel_ranking;
        FriendTabs(ranking.gameObject, ranking.tog_point, "积分榜", ranking.tog_animal, "解救动物榜");
        // Each ranking table is told which ranking it lists, then gets its own item prefab in the
        // loop.
        ranking.pointRanking.rankingType = UIRankingItem.RankingType.Point;
        ranking.animalRanking.rankingType = UIRankingItem.RankingType.Animal;
        foreach (UIPanelRanking table in new[] { ranking.pointRanking, ranking.animalRanking })
        {
            UIRankingItem item = FriendCell<UIRankingItem>(prefabs);
            item.btn_gift.text = "鼓励TA";
            FriendTable(table.gridView, table.scrollRect, item);
            table.gameObject.SetActive(false);
        }

        foreach (UIPanel panel in new UIPanel[] { myFriend, addFriend, show, invite, ranking })
        {
            panel.gameObject.SetActive(false);
        }
        root.SetActive(true);
    }

    /// <summary>Toggles of one tab bar, in one group, each with its label.</summary>
    static void FriendTabs(GameObject bar, params object[] tabs)
    {
        // Tabs come as toggle and label pairs: for (a, "x", b, "y") the loop runs at i = 0 and 2;
        // an odd count or a non-Toggle in an even slot throws. Each call adds a new group to the
        // bar.
        ToggleGroup group = bar.AddComponent<ToggleGroup>();
        for (int i = 0; i < tabs.Length; i += 2)
        {
            ((Toggle)tabs[i]).group = group;
            ((Toggle)tabs[i]).text = (string)tabs[i + 1];
        }
    }

    static T FriendCell<T>(GameObject prefabs) where T : Component
    {
        // Named after its component type and parented to the inactive prefabs object, so the cell
        // stays out of the shown scene.
        GameObject cell = new GameObject(typeof(T).Name);
        cell.transform.SetParent(prefabs.transform, false);
        return cell.AddComponent<T>();
    }

    /// <summary>A table scrolled by its list's scroll view, five rows high.</summary>
    static void FriendTable(GridView grid, ScrollRect scroll, BaseTableViewCell cell)
    {
        grid.scroll = scroll;
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(600, 500);
        // One 600-wide column of 100-high cells in a 600 by 500 view gives five rows at a time.
        grid.cellSize = new Vector2(600, 100);
        grid.cellPrefab = cell;
    }
}
