/*
 * Lists the animals still waiting to be rescued and hands the chosen one to the rescue controller.
 * The list is requested once in Start, not on every enable, and the reply replaces animalArray and
 * reloads the grid. After a rescue, the rescue controller's didSavedAnimal refreshes this view's
 * title from the count held in GameData.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解救动物界面(待解救动物) 控制器
/// </summary>
public class UIWaitSaveAnimalsViewController : ViewController, ITableViewDataSource, ITableViewDelegate
{
    /// <summary>
    /// 动物接口类
    /// </summary>
    public AnimalsAPI animalsAPI;
    /// <summary>
    /// 界面视图
    /// </summary>
    public UIWaitSaveAnimalsView waitSaveView;
    /// <summary>
    /// 表格视图
    /// </summary>
    public GridView gridView;

    public UISavingAnimalViewController savingViewController;

    public Model.AnimalInfo[] animalArray;

    /// <summary>
    /// 当前选中的动物。
    /// </summary>
    Model.AnimalInfo selectedAnimal;

    public override UIView view
    {
        get { return waitSaveView; }
    }

    protected override void Start()
    {
        base.Start();
        gridView.SetDelegate(this).SetDataSource(this);
        // Added with +=, so any other listeners on the same callback are kept.
        this.savingViewController.didSavedAnimal += this.DidSavedAnimal;
        PublicUIManager.instance.ShowLoading();
        animalsAPI.RequestAnimalList(OnActionAnimalList);
    }

    public int GetDataCount()
    {
        return animalArray.Length;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        UIWaitSaveAnimalItem item = (UIWaitSaveAnimalItem)cell;
        item.SetModel(animalArray[index]);
        item.onClickCell = OnClickSaveAnimal;
    }

    void OnClickSaveAnimal(int index)
    {
        // The tapped animal is remembered even when no rescue chance is left.
        this.selectedAnimal = this.animalArray[index];

        // A rescue only opens while animalCount is above zero. Otherwise an alert lists ways to
        // earn more chances.
        if(GameData.unreadCount.animalCount > 0)
        {
            this.savingViewController.Show(this.selectedAnimal);
        }
        else
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "您已经没有解救动物的机会了. \n可以通过\n答题, 抽奖, 签到\n获得解救动物的机会哦. ", true, false, null, null, "确定", "取消");
        }
    }

    void DidSavedAnimal()
    {
        this.waitSaveView.UpdateTitle(GameData.unreadCount.animalCount);
    }

    /// <summary>
    /// Each reply replaces the whole array before the grid reloads.
    /// </summary>
    void OnActionAnimalList(Model.AnimalInfo[] array)
    {
        PublicUIManager.instance.CloseLoading();
        this.animalArray = array;
        this.gridView.Reload();
    }
}
