/*
 * Shows the animals the player has already rescued in a grid, with one selected animal shown in
 * detail. Each enable requests the list again. The reply replaces animalArray, marks the first
 * entry selected, sets the title by whether the list is empty and reloads the grid. Cells report
 * toggle changes back here, and the selected animal feeds both the detail view and the two info
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解救动物界面(已解救动物) 控制器
/// </summary>
public class UISavedAnimalsViewController : ViewController, ITableViewDataSource, ITableViewDelegate
{
    /// <summary>
    /// 动物接口类
    /// </summary>
    public AnimalsAPI animalsAPI;
    /// <summary>
    /// 表格视图
    /// </summary>
    public GridView gridView;
    public UISavedAnimalsView savedView;
    public UIAnimalIntroductionViewController animalInfoViewController;
    public ToggleGroup toggleGroup;

    public Model.AnimalInfo[] animalArray;

    /// <summary>
    /// 当前选中的动物。
    /// </summary>
    Model.AnimalInfo selectedAnimal;

    public override UIView view
    {
        get { return savedView; }
    }

    protected override void Start()
    {
        base.Start();
        gridView.SetDelegate(this).SetDataSource(this);
        savedView.btn_info.onClick.AddListener(OnShowAnimalInfo);
        savedView.btn_info2.onClick.AddListener(OnShowAnimalInfo);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        PublicUIManager.instance.ShowLoading();
        animalsAPI.RequestSavedAnimalList(OnActionSavedAnimalList);
    }

    public int GetDataCount()
    {
        return animalArray.Length;
    }

    public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
    {
        UISavedAnimalItem item = (UISavedAnimalItem)cell;
        item.onValueChanged = OnAnimalChanged;
        item.onLoadAnimalImage = savedView.OnLoadAnimalImage;
        item.SetModel(animalArray[index]);

        // All cells join one ToggleGroup, so turning one cell on turns the previous one off. The
        // group is set only once per cell.
        if (item.toggle.group == null)
        {
            item.toggle.group = toggleGroup;
        }
    }

    void OnAnimalChanged(bool isOn, int index)
    {
        // Only a toggle turning on changes the selection; the matching off event is ignored.
        if (isOn)
        {
            this.selectedAnimal = this.animalArray[index];
            this.savedView.SetModel(this.selectedAnimal);
        }
    }

    void OnShowAnimalInfo()
    {
        // The info buttons do nothing until a cell has been selected.
        if (this.selectedAnimal != null)
        {
            this.animalInfoViewController.animalInfoView.SetInfo(this.selectedAnimal);
        }
    }

    void OnActionSavedAnimalList(Model.AnimalInfo[] array)
    {
        PublicUIManager.instance.CloseLoading();
        this.animalArray = array;
        if (animalArray.Length > 0)
        {
            animalArray[0].isSelected = true;
            savedView.SetTitle("已解救的动物");
        }
        else
        {
            savedView.SetTitle("还没有解救的动物");
        }
        gridView.Reload();
    }
}
