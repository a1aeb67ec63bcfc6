/*
 * Runs the homework screens as a navigation stack. Start wires each child controller's back, cell
 * and report callbacks to push or pop here, and subscribes to the escape key. It then pushes the
 * first screen: the land list for teachers, or the student homework list otherwise. A student
 * returning from finished homework gets the list refreshed and an alert. Back pops the top screen,
 * or goes to the start menu when only one screen is left.
 */
using UnityEngine;
using Model;

public class UIHomeWorkNavigationController : NavigationController
{

    public UIHomeWorkLandListController landListController;
    public UIHomeWorkListTeacherController homeworkListTeacherController;
    public UIHomeWorkListController homeworkListController;

    public UIHomeWorkController homeworkController;

    public UIHomeWorkReportController homeWorkReportController;
    public UIChapterReportManager reportController;

    public UIHomeWorkChapterInfoController chapterInfoController;



    protected override void Start()
    {
        base.Start();

        // Subscribed here and removed in OnDestroy, so the shared UI manager stops calling this
        // controller once it is gone.
        PublicUIManager.instance.onClickEscape += OnClickBack;

        landListController.homeworkListTeacherController.listView.onClickBack = OnClickBack;
        landListController.homeworkListTeacherController.onClickHomeWorkCell = OnClickTeacherHomeWorkCell;

        homeworkListController.onClickHomeWorkCell = OnClickHomeWorkCell;
        homeworkListController.listView.onClickChapterReport = OnClickChapterReport;
        homeworkListController.listView.onClickBack = OnClickBack;

        homeworkController.homeworkView.onClickChapterInfo = OnClickChapterInfo;
        homeworkController.homeworkView.onClickBack = OnClickBack;

        homeWorkReportController.onSelectedChapter = OnSelectedChapterReport;
        homeWorkReportController.landListView.onClickBack = OnClickBack;

        // Hiding the report view counts as going back, so it pops the report screen.
        reportController.view.onHide = OnClickBack;

        chapterInfoController.onClickBack = OnClickBack;

        Debug.Log(GameArchive.GetUser().roleType);
        if (GameArchive.GetUser().isTeacher)
        {
            PushViewController(landListController);
        }
        else
        {
            PushViewController(homeworkListController);
        }

        //完成作业后
        if (!GameArchive.GetUser().isTeacher && LevelManager.page == Model.LevelPage.Homework)
        {
            // The page flag is reset so the refresh and alert happen once per return. They also
            // need GameData.currentChapter to be set.
            LevelManager.page = Model.LevelPage.None;
            if (GameData.currentChapter != null)
            {
                homeworkListController.OnHeaderRefreshing();
                PublicUIManager.instance.ShowAlert("提示", "您已完成此次任务啦！\n去看看还有没别的任务没完成吧。", true);
            }
        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        PublicUIManager.instance.onClickEscape -= OnClickBack;
    }

    void OnClickTeacherHomeWorkCell(Chapter chapter, ChapterKeyDetails chapterKeyDetails)
    {
        // Both cell handlers push the shared homework screen first, then give it either a
        // teacher's chapter details or a student's homework with its status.
        PushViewController(homeworkController);
        homeworkController.SetChapterKeyDetails(chapter, chapterKeyDetails);
    }

    void OnClickHomeWorkCell(HomeWorkStatus status, HomeWork homeWork)
    {
        PushViewController(homeworkController);
        homeworkController.SetHomeWork(status, homeWork);
    }

    void OnClickChapterInfo(Chapter chapter)
    {
        PushViewController(chapterInfoController);
        chapterInfoController.chapterInfoView.model = chapter;
    }

    void OnClickChapterReport()
    {
        PushViewController(homeWorkReportController);
    }

    void OnSelectedChapter(Chapter chapter, HomeWorkLevel level)
    {
        PushViewController(homeworkListTeacherController);

        homeworkListTeacherController.SetChapterAndLevel(chapter, level);
        homeworkListTeacherController.GetHomeWorkChapterDetails(chapter.id);
    }

    void OnSelectedChapterReport(Chapter chapter, HomeWorkLevel level)
    {
        // A report opens only for a chapter whose homework is finished; otherwise an alert is
        // shown and nothing is pushed.
        if (chapter.isHomeWorkFinished)
        {
            PushViewController(reportController);

            reportController.ShowReport("任务", chapter.name, chapter.id);
        }
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "当前暂无章节统计报告，请先完成作业呦");
        }
    }

    void OnClickBack()
    {
        // With one screen left on the stack, back leaves for the start menu instead of emptying
        // the stack.
        if (viewControllerCount > 1)
        {
            PopViewController();
        }
        else
        {
            LevelManager.GotoStartMenu();
        }
    }
}
