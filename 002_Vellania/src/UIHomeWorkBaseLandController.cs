/*
 * Loads the player's homework lands from the API once on Start and keeps one land per difficulty,
 * then acts as the table data source for the land list view. The view's three toggles decide which
 * stored land's chapters are counted and picked, so every reload rereads whichever toggle is on. A
 * reload happens after the land list arrives and whenever the view reports a level change, and
 * each reload also fires onReloadTableView.
 */
using UnityEngine.UI;
using Model;
using UnityEngine.Events;

public class UIHomeWorkBaseLandController : ViewController, ITableViewDataSource
{

    public HomeWorkAPI homeworkAPI;
    public UIHomeWorkLandListView landListView;

    public HomeWorkLand data_beginner;
    public HomeWorkLand data_intermediate;
    public HomeWorkLand data_advanced;

    /// <summary>
    /// 触发回调 　
    /// </summary>
    public UnityAction<Chapter, HomeWorkLevel> onSelectedChapter;

    public UnityAction onReloadTableView;

    public override UIView view
    {
        get
        {
            return landListView;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        landListView.onSelectedChapterLevel += OnSelectedChapterLevel;
    }

    protected override void Start()
    {
        base.Start();
        // The beginner toggle is turned on before the request, so GetDataCount has a selected
        // level when the reply triggers the first reload.
        landListView.tog_beginner.isOn = true;
        homeworkAPI.RequestGetMyHomeWorkLandList(OnActionGetHomwWorkLandList);
    }

    private void OnActionGetHomwWorkLandList(HomeWorkLand[] array)
    {
        // Every level is passed to the view, but only the three known types are stored; a later
        // entry of the same type replaces an earlier one.
        for (int i = 0; i < array.Length; i++)
        {          
            landListView.SetHomeWorkLevel(array[i].level);
            switch (array[i].level.type)
            {
                case HomeWorkLevelType.Beginner:
                    data_beginner = array[i];
                    break;
                case HomeWorkLevelType.Intermediate:
                    data_intermediate = array[i];
                    break;
                case HomeWorkLevelType.Advanced:
                    data_advanced = array[i];
                    break;
            }
        }
        landListView.ReloadTableView();
        if (onReloadTableView != null)
        {
            onReloadTableView();
        }
    }

    /// <summary>
    /// Counts the chapters of the first land whose toggle is on, checked in beginner, intermediate,
    /// advanced order; with no toggle on it returns 0.
    /// </summary>
    public int GetDataCount()
    {
        if (landListView.tog_beginner.isOn)
        {
            return data_beginner.chapterList.Count;
        }
        else if (landListView.tog_intermediate.isOn)
        {
            return data_intermediate.chapterList.Count;
        }
        else if (landListView.tog_advanced.isOn)
        {
            return data_advanced.chapterList.Count;
        }
        return 0;
    }

    /// <summary>
    /// The level number is not used: the reload makes the view call GetDataCount again, which reads
    /// the toggles.
    /// </summary>
    private void OnSelectedChapterLevel(int level)
    {
        landListView.ReloadTableView();
        if (onReloadTableView != null)
        {
            onReloadTableView();
        }
    }

    /// <summary>
    /// Maps a row index to that chapter of the selected land and reports it with the land's level;
    /// nothing fires if no toggle is on.
    /// </summary>
    protected void OnClickCell(int index)
    {
        Chapter chapter = null;
        HomeWorkLevel homeWorkLevel = null;

        if (landListView.tog_beginner.isOn)
        {
            chapter = data_beginner.chapterList[index];
            homeWorkLevel = data_beginner.level;
        }
        else if (landListView.tog_intermediate.isOn)
        {
            chapter = data_intermediate.chapterList[index];
            homeWorkLevel = data_intermediate.level;
        }
        else if (landListView.tog_advanced.isOn)
        {
            chapter = data_advanced.chapterList[index];
            homeWorkLevel = data_advanced.level;
        }

        if (onSelectedChapter != null && chapter != null)
        {
            onSelectedChapter(chapter, homeWorkLevel);
        }
    }
}
