using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Temporary: the smallest UIStoreManager the lottery needs (its members as UIStoreManager.cs has
/// them) while the store branch has not brought UIStoreManager.cs into the build. Delete this file
/// when it does.
/// </summary>
public class UIStoreManager : UIView {
	public Button btn_back;

	public System.Action<GoodsInfo> onBuyedGoods;
	public System.Action<string> onBuyedIOSProduct;

	protected override void Start() {
		btn_back.onClick.AddListener(Hide);
	}

	public void OnLackCrystal(string title, string msg) {
		PublicUIManager.instance.CloseLoading();
		PublicUIManager.instance.ShowAlert(title, msg, true, true, null, Show, "取消", "购买水晶");
	}
}
