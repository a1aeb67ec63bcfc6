using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 待解救动物列表的一格: its button (the animal's name) reports the row.
/// </summary>
public class UIWaitSaveAnimalItem : BaseTableViewCell {
	public Button btn_save;

	protected override void Start() {
		base.Start();
		btn_save.onClick.AddListener(() => {
			if (onClickCell != null) {
				onClickCell(id);
			}
		});
	}

	public void SetModel(AnimalInfo animal) {
		btn_save.text = animal.name;
	}
}
