using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void LotteryScene()
    {
        // The prize wheel. Its scene data is set before it wakes, as the scene held it: eight prize
        // slots on the wheel, the prize alert, the monster animation and the crystal store hidden.
        GameObject root = new GameObject("Lottery");
        root.SetActive(false);
        UIPanelLottery lottery = root.AddComponent<UIPanelLottery>();
        lottery.btn_back.text = "返回";
        lottery.btn_start.text = "抽奖";
        lottery.items = new UILotteryItem[8];
        for (int i = 0; i < lottery.items.Length; i++)
        {
            GameObject slot = new GameObject("Item" + i);
            slot.transform.SetParent(lottery.lotteryPanel, false);
            lottery.items[i] = slot.AddComponent<UILotteryItem>();
        }

        // The monster's animation (an animator playing its clip) under the animation panel.
        GameObject anima = new GameObject("Anima");
        anima.transform.SetParent(lottery.panel_2dAnima.go_anima.transform, false);
        anima.AddComponent<Animator>();
        lottery.panel_2dAnima.gameObject.SetActive(false);

        lottery.panel_alert.gameObject.SetActive(false);
        Object.DestroyImmediate(lottery.panel_store.gameObject);
        lottery.panel_store = Store();
        lottery.panel_store.transform.SetParent(root.transform, false);
        root.SetActive(true);
    }
}
