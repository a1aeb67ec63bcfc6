/*
 * A dialog view whose message text SetMessage replaces, with an OK button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解救成功对话框
/// </summary>
public class UISaveAnimalDialog : UIView {
	public Text txt_message;
	public Button btn_ok;

	public void SetMessage(string message) {
		txt_message.text = message;
	}
}
