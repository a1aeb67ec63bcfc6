/*
 * Shows the in-app product list. Start binds the grid, hands the purchase callback to the pay
 * panel and requests the product list, which OnActionGoodsCrystalList loads into the grid. A tap
 * opens the pay panel with the chosen product.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelProductStoreViewController : UIPanelBaseGoodsViewController<ProductInfo> {
	public UIStorePayViewController panel_pay;
	public System.Action<string> onBuyedIOSProduct;

	protected override void Start() {
		base.Start();
		
		gridView.SetDelegate(this).SetDataSource(this);

		// The delegate is copied here, so onBuyedIOSProduct must be assigned before this Start
		// runs. A later reassignment does not reach the pay panel.
		panel_pay.onBuyedProduct = onBuyedIOSProduct;
		PublicUIManager.instance.ShowLoading();
		storeAPI.RequestIOSProductList(OnActionGoodsCrystalList);
	}

	protected override void InitGoodsItem(UIView view, ProductInfo data) {
		if (view is UIIOSProductItem) {
			UIIOSProductItem item = (UIIOSProductItem)view;
			item.onClickBuy = OnClickBuy;
			item.SetModel(data, spr_goods);
		}
	}

	/// <summary>
	/// 点击购买商品TOGGLE
	/// </summary>
	/// <param name="index">Index.</param>
	private void OnClickBuy(int index) {
		currentIndex = index;
		
		panel_pay.view.Show();
		panel_pay.SetProduct(dataList[currentIndex], spr_goods);
	}

	/// <summary>
	/// dataList is cleared and refilled before Reload so the grid reads the new products. Scrolling
	/// is then locked and the page count is taken from the grid.
	/// </summary>
	private void OnActionGoodsCrystalList(ProductInfo[] array) {
		PublicUIManager.instance.CloseLoading();
		dataList.Clear();

		pageControl.SetPage(0);
		dataList.AddRange(array);

		gridView.Reload();
		gridView.scroll.horizontal = false;
		gridView.scroll.vertical = false;
		gridView.SelectFirstCell();
		pageControl.pageCount = gridView.dataCount;
		UpdateButtonVisibility();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}
}
