/*
 * Reads the chosen age from a toggle group and passes it on through onSelectAge, or asks the user
 * to pick one.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelSelectAge : UIPanel {
	public ToggleGroup toggleGroup;
	public Button btn_next;
	public Action<int> onSelectAge;

	protected override void Start() {
		base.Start();

		btn_next.onClick.AddListener(OnClickNext);
	}

	private void Update() {
	}

	private void OnClickNext() {
		// If several toggles are active, only the first one's id is reported.
		BaseToggle[] toggles = toggleGroup.ActiveToggles().ToArray();
		if (toggles.Length > 0) {
			if (onSelectAge != null) {
				onSelectAge(toggles[0].id);
			}
		}
		else {
			PublicUIManager.instance.ShowAlert(string.Empty, "请选择年龄", true, false);
		}
	}
}
