using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void MessageScene()
    {
        // The message centre: the list under the find-crystal and reply panels, which open over it.
        // Its scene data is set before it wakes, as the scene held it.
        GameObject root = new GameObject("Message");
        root.SetActive(false);
        UIMessageManager manager = root.AddComponent<UIMessageManager>();

        // The list: rows of messages in a pull-to-refresh scroll view, a row's buttons carrying
        // their labels.
        UIPanelMessage message = manager.panel_message;
        message.gridView.scroll = message.pullToRefresh;
        ((RectTransform)message.pullToRefresh.transform).sizeDelta = new Vector2(600, 600);
        message.gridView.cellSize = new Vector2(600, 120);
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject row = new GameObject("MessageItem");
        row.transform.SetParent(prefabs.transform, false);
        UIMessage item = row.AddComponent<UIMessage>();
        item.btn_ok.transform.SetParent(item.buttonGroup.transform, false);
        item.btn_ignore.transform.SetParent(item.buttonGroup.transform, false);
        item.btnName_ok.transform.SetParent(item.btn_ok.transform, false);
        item.btnName_ignore.transform.SetParent(item.btn_ignore.transform, false);
        message.gridView.cellPrefab = item;
        message.btn_close.text = "返回";
        message.btn_findCrystal.text = "找回水晶";

        // A feedback or appeal reply.
        UIPanelFeedbackReply reply = manager.panel_feedbackReply;
        reply.btn_close.text = "关闭";
        reply.gameObject.SetActive(false);

        // Find crystals: phone and code, then the amount found and the amount to move.
        UIPanelFindCrystal find = manager.panel_findCrystal;
        find.txt_captchaBtnName.transform.SetParent(find.btn_captcha.transform, false);
        find.btn_find.text = "查找水晶";
        find.panel_wait.AddComponent<Text>().text = "输入您用过的其他手机号码，查找它的账号里的水晶";
        find.panel_noResult.AddComponent<Text>().text = "没有找到可以转移的水晶";
        foreach (Component part in new Component[] { find.txt_crystal, find.img_crystal, find.inp_crystal, find.btn_ok })
        {
            part.transform.SetParent(find.panel_result.transform, false);
        }
        find.btn_ok.text = "转移水晶";
        find.btn_cancel.text = "取消";
        find.gameObject.SetActive(false);

        root.SetActive(true);
    }
}
