using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解救动物首页: how many animals are saved and how many chances are left, with the buttons to
/// each list.
/// </summary>
public class UIAnimalFirstView : UIView {
	public Button btn_back;
	public Button btn_saved;
	public Button btn_waitSave;
	public Text txt_saved;
	public Text txt_waitSave;

	public void SetAnimalNum(int saved, int waitSave) {
		txt_saved.text = string.Format("已解救<color=red>{0}</color>只动物", saved);
		txt_waitSave.text = string.Format("还有<color=red>{0}</color>次解救机会", waitSave);
	}
}
