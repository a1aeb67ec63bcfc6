using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 已解救动物界面: the list's title and the selected animal, with the buttons to its introduction.
/// </summary>
public class UISavedAnimalsView : UIView {
	public Button btn_back;
	public Button btn_info;
	public Button btn_info2;
	public Text txt_title;
	public Text txt_name;
	public RawImage rawimg_animal;

	protected override void Start() {
		base.Start();
		btn_back.onClick.AddListener(Hide);
	}

	public void SetTitle(string title) {
		txt_title.text = title;
	}

	public void SetModel(AnimalInfo animal) {
		txt_name.text = animal.name;
		rawimg_animal.texture = animal.avatar;
	}

	/// <summary>
	/// Loads (or reads from the cache) an animal's picture once, into the animal and the image.
	/// </summary>
	public void OnLoadAnimalImage(AnimalInfo animal, RawImage image) {
		if (animal.avatar != null || string.IsNullOrEmpty(animal.avatarUrl)) {
			image.texture = animal.avatar;
			return;
		}
		NetworkOperate.instance.LoadAnimalAvatar(animal, (model, texture, isError) => {
			model.avatar = texture;
			image.texture = texture;
		});
	}
}
