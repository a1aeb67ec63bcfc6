using UnityEngine.UI;

/// <summary>
/// Smallest UIStoreManager for the duel scene (its panel_store) until the store branch brings
/// UIStoreManager.cs into the build; delete this file then. Only what UIPKInfoManager calls:
/// lack of crystal or health is told in an alert.
/// </summary>
public class UIStoreManager : UIView {

	public System.Action<string> onBuyedIOSProduct;

	public void OnLackCrystal(string title, string msg) {
		PublicUIManager.instance.ShowAlert(title, msg, true, false, null, null, "确定", "取消");
	}

	public void OnLackHealth(string title, string msg) {
		PublicUIManager.instance.ShowAlert(title, msg, true, false, null, null, "确定", "取消");
	}
}
