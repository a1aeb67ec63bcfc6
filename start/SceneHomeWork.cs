using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// The homework scene: the student's list (wait / error / finish tabs), a homework's cards, the
    /// teacher's chapters by difficulty with the chosen chapter's keys beside them, the chapter
    /// report's chapters, a chapter's description; every screen hidden until it is pushed. Each screen has its own HomeWorkAPI: a request object
    /// answers the last caller only, and the teacher's chapters and the report's both ask for the chapters.
    /// </summary>
    static void HomeWorkScene()
    {
        GameObject root = new GameObject("HomeWork");
        root.SetActive(false);
        UIHomeWorkNavigationController nav = root.AddComponent<UIHomeWorkNavigationController>();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(root.transform, false);

        // The teacher's chapters: difficulty tabs, the chapters of the tab on as a column of
        // tabs, the chosen chapter's keys beside them (the teacher key list is part of this screen).
        UIHomeWorkLandListController land = nav.landListController;
        LevelTabs(land.landListView, land.landListView.gameObject.AddComponent<ToggleGroup>());
        // The chapter tabs are a group of their own.
        land.group = land.gameObject.AddComponent<ToggleGroup>();
        land.landListView.btn_back.text = "返回";
        land.landListView.btn_close.gameObject.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            land.itemSpriteList.Add(Sprite.Create(new Texture2D(100, 200), new Rect(0, 0, 100, 200), Vector2.zero));
        }
        UIRightSideChapterItem chapterTab = HomeWorkCell<UIRightSideChapterItem>(prefabs);
        HomeWorkGrid(land.landListView, Part<ScrollRect>(land.landListView.transform, "Chapters"), chapterTab, new Vector2(100, 200));
        Object.DestroyImmediate(land.homeworkListTeacherController.gameObject);
        land.homeworkListTeacherController = nav.homeworkListTeacherController;
        UIHomeWorkListTeacherController keys = nav.homeworkListTeacherController;
        keys.transform.SetParent(land.landListView.transform, false);
        keys.listView.btn_back.gameObject.SetActive(false);
        keys.listView.btn_close.gameObject.SetActive(false);
        keys.listView.view_noData.SetActive(false);
        HomeWorkGrid(keys.listView, Part<ScrollRect>(keys.listView.transform, "Keys"), HomeWorkItem(prefabs), new Vector2(600, 100));

        // The student's list: a tab for each status, pulled to refresh.
        UIHomeWorkListController list = nav.homeworkListController;
        ToggleGroup statusGroup = list.listView.gameObject.AddComponent<ToggleGroup>();
        list.listView.tog_wait.text = "待完成";
        list.listView.tog_error.text = "错题";
        list.listView.tog_finish.text = "已完成";
        foreach (Toggle tab in new[] { list.listView.tog_wait, list.listView.tog_error, list.listView.tog_finish })
        {
            tab.group = statusGroup;
        }
        list.listView.btn_chapterReport.text = "章节报告";
        list.listView.btn_back.text = "返回";
        list.listView.btn_close.gameObject.SetActive(false);
        list.listView.refresh = Part<UIPullToRefresh>(list.listView.transform, "Refresh");
        list.listView.view_noData.SetActive(false);
        HomeWorkGrid(list.listView, list.listView.refresh, HomeWorkItem(prefabs), new Vector2(600, 100));

        // A homework's (or a chapter key's) cards, its period and the teacher's comment.
        UIHomeWorkController homework = nav.homeworkController;
        homework.homeworkView.btn_info.text = "章节介绍";
        homework.homeworkView.btn_back.text = "返回";
        homework.homeworkView.btn_close.gameObject.SetActive(false);
        homework.homeworkView.go_comment.SetActive(false);
        homework.homeworkView.txt_comment.transform.SetParent(homework.homeworkView.go_comment.transform, false);
        UIHomeWorkCardItem card = HomeWorkCell<UIHomeWorkCardItem>(prefabs);
        HomeWorkGrid(homework.homeworkView, Part<ScrollRect>(homework.homeworkView.transform, "Cards"), card, new Vector2(150, 150));

        // The chapter report's chapters by difficulty (vertical tab names), then the report.
        UIHomeWorkReportController report = nav.homeWorkReportController;
        LevelTabs(report.landListView, report.landListView.gameObject.AddComponent<ToggleGroup>());
        report.landListView.btn_back.text = "返回";
        report.landListView.btn_close.gameObject.SetActive(false);
        report.landListView.view_noData.SetActive(false);
        HomeWorkGrid(report.landListView, Part<ScrollRect>(report.landListView.transform, "Chapters"), HomeWorkCell<UIHomeWorkChapterItem>(prefabs), new Vector2(200, 200));
        Object.DestroyImmediate(nav.reportController.gameObject);
        nav.reportController = ChapterReport();
        nav.reportController.transform.SetParent(root.transform, false);

        // A chapter's description page.
        UIHomeWorkChapterInfoController info = nav.chapterInfoController;
        info.btn_close.text = "关闭";
        info.btn_close.transform.SetParent(info.chapterInfoView.transform, false);
        info.chapterInfoView.txt_btnName.transform.SetParent(info.chapterInfoView.btn_play.transform, false);
        info.chapterInfoView.btn_play.gameObject.SetActive(false);

        root.SetActive(true);
        // Awake has run on every screen; each stays hidden until it is pushed.
        foreach (UIView view in new UIView[] { land.landListView, list.listView, homework.homeworkView, report.landListView, info.chapterInfoView })
        {
            view.gameObject.SetActive(false);
        }
    }

    static T Part<T>(Transform parent, string name) where T : Component
    {
        T part = Root<T>(name);
        part.transform.SetParent(parent, false);
        return part;
    }

    static T HomeWorkCell<T>(GameObject prefabs) where T : Component
    {
        T cell = Root<T>(typeof(T).Name);
        cell.transform.SetParent(prefabs.transform, false);
        return cell;
    }

    /// <summary>A homework row: its key's name, the chapter and level, the time badge.</summary>
    static UIHomeWorkItem HomeWorkItem(GameObject prefabs)
    {
        UIHomeWorkItem item = HomeWorkCell<UIHomeWorkItem>(prefabs);
        item.txt_time.transform.SetParent(item.img_timeBG.transform, false);
        return item;
    }

    static void LevelTabs(UIHomeWorkLandListView view, ToggleGroup group)
    {
        view.tog_beginner.group = group;
        view.tog_intermediate.group = group;
        view.tog_advanced.group = group;
        view.view_noData.SetActive(false);
    }

    static void HomeWorkGrid(UIGridView view, ScrollRect scroll, BaseTableViewCell cell, Vector2 size)
    {
        view.gridView.scroll = scroll;
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(600, 500);
        view.gridView.cellSize = size;
        view.gridView.cellPrefab = cell;
    }
}
