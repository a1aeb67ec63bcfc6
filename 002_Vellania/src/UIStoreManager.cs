/*
 * Hosts the store with crystal, health and card tabs. Start wires the panels' callbacks: health
 * purchases go straight to onBuyedGoods, while card purchases first refresh the VIP badge. A lack
 * of crystals from either panel opens an alert whose confirm button switches to the crystal tab.
 * CheckVipTime shows the VIP-days button only when days remain and the card tab is on, and the
 * Show methods open the store on a given tab.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIStoreManager : UIView {
	/// <summary>
	/// 返回
	/// </summary>
	public Button btn_back;
	/// <summary>
	/// 如何购买水晶按钮
	/// </summary>
	public Button btn_buyNote;
	/// <summary>
	/// 商店-水晶Tog
	/// </summary>
	public UIToggleText tog_crystal;
	/// <summary>
	/// 商店-体力Tog
	/// </summary>
	public UIToggleText tog_health;
	/// <summary>
	/// 商店-卡片Tog
	/// </summary>
	public UIToggleText tog_card;
	public Button btn_vipTime;
	
	public UIPanelProductStoreViewController panel_iosStore;
	public UIPanelGoodsHealthViewController panel_health;
	public UIPanelGoodsCardViewController panel_card;

	public UIBuyNoteView view_note;

	public System.Action<GoodsInfo> onBuyedGoods;
	public System.Action<string> onBuyedIOSProduct;


	protected override void OnEnable() {
		base.OnEnable();
		// The badge is refreshed on every open, because vipDays may have changed while the store
		// was hidden.
		CheckVipTime(tog_card.isOn);
	}

	private void CheckVipTime(bool cardStoreIsOn) {
		float vipTime = GameArchive.GetGameUser().vipDays;

		// Days round up for display, so 2.3 shows as 3. Zero or negative days hide the button.
		if (vipTime > 0) {
			/// 更新岛主卡时间，卡片->岛主卡是选中才刷新
			btn_vipTime.SetActive(cardStoreIsOn);
			if (btn_vipTime.activeSelf) {
				btn_vipTime.text = (Mathf.CeilToInt(vipTime)).ToString();
			}
		}
		else {
			btn_vipTime.SetActive(false);
		}
	}

	protected override void Start() {		
		btn_back.onClick.AddListener(Hide);
		btn_buyNote.onClick.AddListener(ShowBuyNote);
		
		// Delegates are copied here, so onBuyedGoods and onBuyedIOSProduct must be set before this
		// Start runs.
		panel_health.onBuyedGoods = onBuyedGoods;
		panel_card.onBuyedGoods = OnBuyedCard;

		panel_iosStore.onBuyedIOSProduct = onBuyedIOSProduct;
		
		panel_health.onLackCrystal = OnLackCrystal;
		panel_card.onLackCrystal = OnLackCrystal;

		tog_card.onValueChanged.AddListener(OnSelectCardStore);
	}

	public void OnLackCrystal(string title, string msg) {
		PublicUIManager.instance.CloseLoading();
		// The confirm button, labelled with the second text, calls ShowCrystalStore. Cancel passes
		// no action.
		PublicUIManager.instance.ShowAlert(title, msg, true, true, null, ShowCrystalStore, "取消", "购买水晶");
	}

	public void OnLackHealth(string title, string msg) {
		PublicUIManager.instance.CloseLoading();
		PublicUIManager.instance.ShowAlert(title, msg, true, true, null, ShowHealthStore, "取消", "购买体力");
	}

	/// <summary>
	/// 商店->水晶
	/// </summary>
	public void ShowCrystalStore() {
		Show();
		tog_crystal.isOn = true;
	}

	/// <summary>
	/// 商店->卡片
	/// </summary>
	public void ShowCardStore() {
		Show();
		tog_card.isOn = true;
		CheckVipTime(true);
	}

	/// <summary>
	/// 商店->体力
	/// </summary>
	public void ShowHealthStore() {
		Show();
		tog_health.isOn = true;
	}

	/// <summary>
	/// 检查VIP时间，是否显示
	/// </summary>
	private void OnSelectCardStore(bool isOn) {
		panel_card.view.SetActive(isOn);
		CheckVipTime(isOn);
	}

	/// <summary>
	/// 显示如何购买水晶帮助
	/// </summary>
	private void ShowBuyNote() {
		// Tabs are checked in the order crystal, health, card, and the note of the first one that
		// is on is shown.
		if (tog_crystal.isOn) {
			view_note.ShowCrystalNote();
		}
		else if (tog_health.isOn) {
			view_note.ShowHealthNote();
		}
		else if (tog_card.isOn) {
			view_note.ShowCardNote();
		}
	}

	private void OnBuyedCard(Model.GoodsInfo card) {
		// After a card purchase, OnMeReceive saves the game user before this runs, so CheckVipTime
		// reads the updated vipDays.
		OnSelectCardStore(tog_card.isOn);
		/// 保存数据，交给两套购买流程，统一由外部保存
		if (onBuyedGoods != null) {
			onBuyedGoods(card);
		}
	}
}
