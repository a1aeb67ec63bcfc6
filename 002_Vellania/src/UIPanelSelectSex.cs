/*
 * Pre-selects the boy toggle from the saved user's sex and reports the choice when Next is
 * pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelSelectSex : UIPanel {
	public ToggleGraphics tog_boy;
	public ToggleGraphics tog_girl;
	public Button btn_next;
	public Action<int> onSelectSex;

	protected override void Start() {
		base.Start();

		btn_next.onClick.AddListener(OnClickNext);
		/// 默认选择女生
		tog_boy.isOn = (GameArchive.GetUser().sex == 1);
	}

	private void OnClickNext() {
		if (onSelectSex != null) {
			// Any state other than the boy toggle being on, including neither toggle on, reports
			// 0.
			onSelectSex(tog_boy.isOn ? 1 : 0);
		}
	}
}
