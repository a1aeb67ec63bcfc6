/*
 * SetInfo copies an AnimalInfo's avatar texture, name and description into the panel, then calls
 * Show; the close button, wired in Start, calls Hide.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 动物介绍: a saved animal's picture, name and description.
/// </summary>
public class UIAnimalIntroductionView : UIView {
	public Button btn_close;
	public RawImage rawimg_animal;
	public Text txt_name;
	public Text txt_description;

	protected override void Start() {
		base.Start();
		btn_close.onClick.AddListener(Hide);
	}

	public void SetInfo(AnimalInfo animal) {
		rawimg_animal.texture = animal.avatar;
		txt_name.text = animal.name;
		txt_description.text = animal.description;
		Show();
	}
}
