/*
 * Runs the rescue of one animal. Show stores the animal and shows its avatar faded. The saving
 * view's action sends the rescue request, and the reply shows the avatar at full opacity with a
 * success dialog. didSavedAnimal tells listeners that a rescue went through, and closing the
 * dialog hides this screen. In the WaitSaveAnimal task, closing the dialog also opens the animal's
 * details and an alert about the share task.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Model;

/// <summary>
/// 解救中界面
/// </summary>
public class UISavingAnimalViewController : ViewController
{
    public AnimalsAPI animalsAPI;
    /// <summary>
    /// 解救中界面视图
    /// </summary>
    [SerializeField]
    UIView rootView;
    public UISavingAnimalView savingView;
    public UISaveAnimalDialog savedDialog;
    public RawImage rawimg_animal;
    /// <summary>
    /// 解救成功后调用
    /// </summary>
    public UnityAction didSavedAnimal;
    /// <summary>
    /// 显示解救的动物信息
    /// </summary>
    public UnityAction<AnimalInfo> showAnimalDetails;

    public override UIView view
    {
        get { return rootView; }
    }

    /// <summary>
    /// Set by Show and read by both the request and the reply, so Show has to come first.
    /// </summary>
    public Model.AnimalInfo model { get; private set; }

    protected override void Start()
    {
        base.Start();
        savingView.onSaveAnimal = RequestSaveAnimal;
        savedDialog.btn_ok.onClick.AddListener(CloseSavedDialog);
    }

    void RequestSaveAnimal()
    {
        string month = string.Empty;

        if (GameData.vellaniaAction == Vellania.VellaniaAction.WaitSaveAnimal)
        {
            month = "0";
        }
        animalsAPI.RequestSaveAnimal(model.id, month, OnActionSaveAnimal);
    }

    public void Show(Model.AnimalInfo animal)
    {
        this.model = animal;
        SetWaitSavedMode(animal.avatar);
        view.Show();
        savingView.Show();
        savedDialog.Hide();
    }

    public void SetSavedMode(Texture animal)
    {
        this.SetRawImageSize(animal, 400f);
        rawimg_animal.color = Color.white;
    }

    public void SetWaitSavedMode(Texture animal)
    {
        this.SetRawImageSize(animal, 400f);
        // Before the rescue, the avatar is drawn at 65% opacity.
        rawimg_animal.color = new Color(1, 1, 1, 0.65f);
    }

    void SetRawImageSize(Texture texture, float size)
    {
        // The longer side is fitted to size and the other side is kept in proportion, so an
        // 800x400 texture at size 400 becomes 400x200. A null texture keeps the last size and
        // clears the image.
        if (texture != null)
        {
            var rect = rawimg_animal.rectTransform;
            if (texture.width > texture.height)
            {
                rect.sizeDelta = new Vector2(size, (texture.height * 1f / texture.width) * size);
            }
            else
            {
                rect.sizeDelta = new Vector2((texture.width * 1f / texture.height) * size, size);
            }
        }
        rawimg_animal.texture = texture;
    }

    void CloseSavedDialog()
    {
        view.Hide();
        if (GameData.vellaniaAction == Vellania.VellaniaAction.WaitSaveAnimal && showAnimalDetails != null)
        {
            showAnimalDetails(this.model);
            PublicUIManager.instance.ShowAlert("任务提示", "选择页面底部分享按钮，分享给好友。分享成功后，任务完成。", true, false, null, null, "确定", "取消");
        }
    }

    void OnActionSaveAnimal(string msg)
    {
        this.savingView.Hide();
        this.SetSavedMode(this.model.avatar);
        // The name is wrapped in a rich-text color tag so it shows in red.
        this.savedDialog.SetMessage(string.Format("成功解救<color=red>{0}</color>!", this.model.name));
        this.savedDialog.Show();
        // Listeners run after the dialog is already showing.
        if (didSavedAnimal != null)
        {
            didSavedAnimal();
        }
    }
}
