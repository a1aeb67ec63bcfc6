using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// The learn island: its chapter list (a row of chapter covers, the chosen chapter's title and
    /// buttons, the chapter's description page) and, hidden, the chosen chapter's card list.
    /// </summary>
    static void LearnScene()
    {
        GameObject root = new GameObject("Learn");
        root.SetActive(false);
        UIIslandLearnManager learn = root.AddComponent<UIIslandLearnManager>();
        ChapterPanel(learn.panel_chapter);
        CardList(learn.panel_cardList);
        // The learn island sells no card packs.
        Object.DestroyImmediate(learn.panel_cardList.btn_cardStore.gameObject);
        Object.DestroyImmediate(learn.panel_cardList.go_vip);
        root.SetActive(true);
    }

    static void ChapterPanel(UIPanelChapter chapter)
    {
        chapter.btn_back.text = "返回";

        // The covers: a horizontal row, one chapter a cell, the cover being the cell's toggle
        // graphic; beside the chapter panel, as the island fills and shows the list while a
        // chapter's cards hide that panel.
        UIPanelChapterList list = chapter.panel_chapterList;
        list.transform.SetParent(chapter.transform.parent, false);
        ((RectTransform)list.scroll.transform).sizeDelta = new Vector2(600, 150);
        list.scroll.horizontal = true;
        list.scroll.vertical = false;
        list.cellSize = new Vector2(150, 150);
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject cell = new GameObject("Chapter");
        cell.transform.SetParent(prefabs.transform, false);
        UIChapter item = cell.AddComponent<UIChapter>();
        item.toggle.targetGraphic = item.rawimg_icon;
        list.cellPrefab = item;
        list.btn_info.text = "详情";
        list.btn_play.text = "开始";
        list.btn_play2.gameObject.SetActive(false);
        list.btn_left.text = "<";
        list.btn_right.text = ">";

        // The description page, hidden until a chapter's details are asked for; its play button's
        // label is the text the page writes.
        UIPanelChapterInfo info = chapter.panel_chapterInfo;
        info.txt_btnName.transform.SetParent(info.btn_play.transform, false);
        info.gameObject.SetActive(false);
    }

    static void CardList(UICardListManager cards)
    {
        cards.gameObject.SetActive(false);
        cards.btn_back.text = "返回";
        cards.btn_left.text = "上一页";
        cards.btn_right.text = "下一页";
        cards.btn_report.text = "报告";
        // The chapter report is a panel of its own beside the card list, hidden until asked for.
        Object.DestroyImmediate(cards.panel_chapterReport.gameObject);
        cards.panel_chapterReport = ChapterReport();

        // A card tile: its label is the card's name; the lock and passed marks sit on it.
        UIRecCard card = cards.prefab;
        card.gameObject.SetActive(false);
        card.txt_name.transform.SetParent(card.btn_card.transform, false);
        card.txt_number.transform.SetParent(card.btn_card.transform, false);
    }

    /// <summary>
    /// A chapter's report (its view holding the key-record bars and their scale) and its share
    /// panel, both hidden until the report is asked for.
    /// </summary>
    static UIChapterReportManager ChapterReport()
    {
        GameObject root = new GameObject("ChapterReport");
        root.SetActive(false);
        UIChapterReportManager report = root.AddComponent<UIChapterReportManager>();
        UIChapterReportController controller = report.panel_report;
        Object.DestroyImmediate(controller.reportView.gameObject);
        controller.reportView = Root<UIChapterReportView>("ReportView");
        controller.reportView.transform.SetParent(report.rootView.transform, false);
        UIChapterReportView reportView = controller.reportView;
        reportView.btn_close.text = "关闭";
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(root.transform, false);

        // The key records: a column of rows, each a name and its bar.
        GridView records = reportView.gridView;
        ((RectTransform)records.scroll.transform).sizeDelta = new Vector2(600, 400);
        records.scroll.horizontal = false;
        records.cellSize = new Vector2(600, 50);
        records.cellPrefab = new GameObject("KeyRecord").AddComponent<UIChapterKeyRecordItem>();
        records.cellPrefab.transform.SetParent(prefabs.transform, false);

        // Their scale under the bars: a row of marks across the bars' width.
        UIChapterReportScaleView scale = reportView.scaleView;
        ((RectTransform)scale.scroll.transform).sizeDelta = new Vector2(600, 40);
        scale.rectTransform.sizeDelta = new Vector2(600, 40);
        scale.cellSize = new Vector2(60, 40);
        scale.cellPrefab = new GameObject("Scale").AddComponent<UIScaleItem>();
        scale.cellPrefab.transform.SetParent(prefabs.transform, false);

        // The share panel: its platform buttons stand outside the message panel, which the capture
        // opens (the message, the screenshot and the share button); a share earns a reward.
        UIPanelShare share = report.panel_share;
        share.buttonGroupIsOutPanel = true;
        share.hasShareAward = true;
        share.btn_wechatMoments.text = "朋友圈";
        share.btn_wechat.text = "微信";
        share.btn_VELLANIA.text = "教育平台";
        share.btn_QQ.text = "QQ";
        share.btn_QZone.text = "QQ空间";
        foreach (Button button in new[] { share.btn_wechatMoments, share.btn_wechat, share.btn_VELLANIA, share.btn_QQ, share.btn_QZone })
        {
            button.transform.SetParent(share.buttonGroup.transform, false);
        }
        share.btn_share.text = "分享";
        share.btn_close.text = "返回";
        foreach (Component part in new Component[] { share.btn_share, share.btn_close, share.ipt_message, share.rimg_image, share.txt_charCount })
        {
            part.transform.SetParent(share.panel_share.transform, false);
        }
        share.panel_share.SetActive(false);

        report.rootView.gameObject.SetActive(false);
        report.panel_share.gameObject.SetActive(false);
        root.SetActive(true);
        return report;
    }
}
