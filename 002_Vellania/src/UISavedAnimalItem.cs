using System;
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 已解救动物列表的一格: a toggle of the list's group; turning it on selects its animal.
/// </summary>
public class UISavedAnimalItem : BaseTableViewCell {
	public Toggle toggle;
	public RawImage rawimg_animal;
	public Action<bool, int> onValueChanged;
	public Action<AnimalInfo, RawImage> onLoadAnimalImage;

	protected override void Awake() {
		base.Awake();
		toggle.onValueChanged.AddListener(isOn => {
			if (onValueChanged != null) {
				onValueChanged(isOn, id);
			}
		});
	}

	public void SetModel(AnimalInfo animal) {
		toggle.text = animal.name;
		toggle.isOn = animal.isSelected;
		if (onLoadAnimalImage != null) {
			onLoadAnimalImage(animal, rawimg_animal);
		}
	}
}
