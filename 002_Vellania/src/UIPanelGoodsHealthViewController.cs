/*
 * Shows the health shop. Start binds the grid to this panel, requests the health goods list and
 * fills the grid when it arrives. A tap opens the order view for that item, and a confirmed
 * Health-type order is sent to the store. On success the order view closes and the item is
 * reported through onBuyedGoods.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGoodsHealthViewController : UIPanelBaseGoodsViewController<GoodsInfo> {
	public System.Action<string, string> onLackCrystal;
	public UIStoreOrderView orderView;
	

	protected override void Start() {
		base.Start();

		gridView.SetDelegate(this);
		gridView.SetDataSource(this);
		storeAPI.onLackCrystal += OnLackCrystal;

		PublicUIManager.instance.ShowLoading();
		storeAPI.RequestGoodsHealthList(OnActionGoodsHealthList);
	}

	protected override void InitGoodsItem(UIView view, GoodsInfo data) {
		if (view is UIGoodsItem) {
			UIGoodsItem item = (UIGoodsItem)view;
			item.onClickBuy = OnClickBuy;
			item.SetModel(data, spr_goods, spr_price);
		}
	}

	private void OnClickBuy(int index) {
		currentIndex = index;
		orderView.Show();
		orderView.SetGoodsInfo(dataList[index], spr_goods);
		orderView.onBuyGoods = OnBuyHealth;
	}

	/// <summary>
	/// Goods of any other type are ignored and the order view stays open.
	/// </summary>
	private void OnBuyHealth(GoodsInfo goods) {
		if (goods.type == GoodsType.Health) {
			PublicUIManager.instance.ShowLoading();
			storeAPI.RequestBuyHealth(goods, OnActionBuyHealth);
		}
	}

	private void OnActionGoodsHealthList(GoodsInfo[] array) {
		PublicUIManager.instance.CloseLoading();

		pageControl.SetPage(0);
		dataList.Clear();
		dataList.AddRange(array);

		gridView.Reload();
		gridView.scroll.horizontal = false;
		gridView.scroll.vertical = false;
		gridView.SelectFirstCell();
		pageControl.pageCount = gridView.dataCount;
		UpdateButtonVisibility();
	}

	private void OnLackCrystal(string title, string msg) {
		orderView.Hide();
		if (onLackCrystal != null) {
			onLackCrystal(title, msg);
		}
	}

	/// <summary>
	/// The success alert always shows the default text. currentIndex is the item last tapped in
	/// OnClickBuy.
	/// </summary>
	private void OnActionBuyHealth() {
		orderView.Hide();
		PublicUIManager.instance.CloseLoading();
		PublicUIManager.instance.ShowAlert("恭喜你", "兑换成功", true, false);

		if (onBuyedGoods != null) {
			onBuyedGoods(dataList[currentIndex]);
		}
	}
}
