/*
 * Shows the card shop page. Start subscribes to the store's lack-crystal event and requests the
 * card list, and OnActionGoodsCardList fills the grid from the reply. A tap on a card runs
 * OnClickBuy, which opens the order view only for status 0; for other statuses it checks island
 * ownership in GameArchive and shows an alert. A confirmed order goes through OnBuyCard to the
 * store, then OnActionBuyCard saves islands and reloads the list, and OnMeReceive refreshes the
 * saved user before reporting the bought item. buyedMessage and currentIndex carry state from the
 * purchase request to that final step.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPanelGoodsCardViewController : UIPanelBaseGoodsViewController<GoodsInfo> {
	public UnityAction<string, string> onLackCrystal;
	public UIStoreOrderView orderView;

	/// <summary>
	/// Server message from the last buy reply, shown in the success alert. OnBuyCard clears it so
	/// an old message never reaches a later purchase.
	/// </summary>
	private string buyedMessage;
	
	protected override void Start() {
		base.Start();

		storeAPI.onLackCrystal += OnLackCrystal;

		// The loading overlay stays up until OnActionGoodsCardList closes it.
		PublicUIManager.instance.ShowLoading();
		storeAPI.RequestGoodsCardList(OnActionGoodsCardList);
	}

	protected override void InitGoodsItem(UIView view, GoodsInfo data) {
		if (view is UIGoodsItem) {
			UIGoodsItem item = (UIGoodsItem)view;
			item.onClickBuy = OnClickBuy;
			item.SetModel(data, null, spr_price);
		}
	}

	private void OnClickBuy(int index) {
		//如果还未购买这个岛主卡
		if (dataList[index].status == 0) {
			// currentIndex is read again in OnMeReceive to pick the item reported through
			// onBuyedGoods.
			currentIndex = index;
			orderView.Show();
			orderView.SetGoodsInfo(dataList[index], spr_goods);
			orderView.onBuyGoods = OnBuyCard;
		}
		//如果已经购买这个岛主卡
		else if (dataList[index].status == 1) {
			PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此岛主卡", true, false);
		}
		//如果可以购买这个岛主卡(后台配置)
		else if (dataList[index].status == 2) {
			// info holds comma-separated island ids, so "1,2" gives {1, 2}. Any entry that is not
			// an integer, including an empty info string, makes Convert.ToInt32 throw a
			// FormatException.
			string[] tempArray = dataList[index].info.Split(',');
			int[] islandArray = new int[tempArray.Length];
			for (int i = 0; i < islandArray.Length; i++) {
				islandArray[i] = System.Convert.ToInt32(tempArray[i]);
			}

			//如果是单个岛主卡，需要身份前置
			if (islandArray.Length == 1) {
				// Each case returns early with an alert when a check fails. The checks run in the
				// written order, so an already-owned alert wins over a prerequisite alert.
				switch (islandArray[0]) {
					case (int)IslandType.Wood:
						if (GameArchive.GetIsland(IslandType.Fire).isBuyed) {
							PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此岛主卡", true, false);
							return;
						}
						break;

					case (int)IslandType.Fire:
						if (GameArchive.GetIsland(IslandType.Ice).isBuyed) {
							PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此岛主卡", true, false);
							return;
						}
						else if (!GameArchive.GetIsland(IslandType.Fire).isBuyed) {
							PublicUIManager.instance.ShowAlert(string.Empty, "请先购买含有木妖岛的岛主卡", true, false);
							return;
						}
						break;

					case (int)IslandType.Ice:
						if (GameArchive.GetIsland(IslandType.Wood).isBuyed) {
							PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此岛主卡", true, false);
							return;
						}
						else if (!GameArchive.GetIsland(IslandType.Fire).isBuyed) {
							PublicUIManager.instance.ShowAlert(string.Empty, "请先购买含有木妖岛的岛主卡", true, false);
							return;
						}
						else if (!GameArchive.GetIsland(IslandType.Ice).isBuyed) {
							PublicUIManager.instance.ShowAlert(string.Empty, "请先购买含有火妖岛的岛主卡", true, false);
							return;
						}
						break;

					default:
						break;
				}
			}
			//如果不是，则套餐岛主卡需要身份前置
			else if (islandArray.Length > 1) {
				
				// Each pair records whether the bundle contains an island id and whether a
				// GameArchive island record is bought. The chain below shows the alert of the
				// first condition that matches.
				bool isContainMuYaoDao = IsContain(islandArray, (int)IslandType.Wood);
				bool isOwnnedMuYaoDao = GameArchive.GetIsland(IslandType.Fire).isBuyed;

				bool isContainHuoYaoDao = IsContain(islandArray, (int)IslandType.Fire);
				bool isOwnnedHuoYaoDao = GameArchive.GetIsland(IslandType.Ice).isBuyed;

				bool isContainShuiYaoDao = IsContain(islandArray, (int)IslandType.Ice);
				bool isOwnnedShuiYaoDao = GameArchive.GetIsland(IslandType.Wood).isBuyed;

				//如果套餐岛主卡包含木妖岛和火妖岛,且已经包含其中一个
				if (isContainMuYaoDao && isOwnnedMuYaoDao) {
					PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此套餐中的一个或多个岛主卡。", true, false);
				}
				else if (!isContainMuYaoDao && !isOwnnedMuYaoDao) {
					PublicUIManager.instance.ShowAlert(string.Empty, "请先购买含有木妖岛的岛主卡", true, false);
				}
				//如果套餐岛主卡含有火妖岛,但尚未包含木妖岛或已经包含其中一个
				else if (isContainHuoYaoDao && isOwnnedHuoYaoDao) {
					PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此套餐中的一个或多个岛主卡。", true, false);
				}
				else if (!isContainHuoYaoDao && isContainShuiYaoDao && !isOwnnedHuoYaoDao) {
					PublicUIManager.instance.ShowAlert(string.Empty, "请先购买含有火妖岛的岛主卡", true, false);
				}
				//如果套餐岛主卡含有水妖岛,但尚未包含火妖岛或已经包含其中一个
				else if (isContainShuiYaoDao && isOwnnedShuiYaoDao) {
					PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此套餐中的一个或多个岛主卡。", true, false);
				}
				else {
					PublicUIManager.instance.ShowAlert(string.Empty, "您已拥有此套餐中的一个或多个岛主卡。", true, false);
				}
			}
		}
	}

	/// <summary>
	/// Linear scan that returns true on the first element equal to target, and false for an empty
	/// array.
	/// </summary>
	private bool IsContain(int[] array, int target) {
		for (int i = 0; i < array.Length; i++) {
			if (array[i] == target) {
				return true;
			}
		}
		return false;
	}

	private void OnBuyCard(GoodsInfo goods) {
		// Only VIP-type goods are sent. Any other type leaves the order view open with no request.
		if (goods.type == GoodsType.Vip) {
			PublicUIManager.instance.ShowLoading();
			buyedMessage = string.Empty;
			storeAPI.RequestBuyCard(goods, OnActionBuyCard);
		}
	}

	/// <summary>
	/// dataList is reset and refilled before Reload so the grid reads the new items. pageCount is
	/// then taken from the grid's count after the reload.
	/// </summary>
	private void OnActionGoodsCardList(GoodsInfo[] array, string message) {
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
	/// array holds the islands returned by the purchase and goods holds the refreshed card list; a
	/// null or empty array skips saving. Reloading here resets the page to 0, and loading stays
	/// shown until OnMeReceive.
	/// </summary>
	private void OnActionBuyCard(Island[] array, GoodsInfo[] goods, string message) {
		orderView.Hide();
		buyedMessage = message;
		if (array != null && array.Length > 0) {
			GameArchive.SaveIslands(array);
		}
		OnActionGoodsCardList(goods, message);

		PublicUIManager.instance.ShowLoading();
		/// 兑换后，刷新用户信息
		storeAPI.RequestActionMe(OnMeReceive);
	}

	/// <summary>
	/// The success alert uses the server message when it is non-empty, else a default text.
	/// dataList[currentIndex] is read from the reloaded list, so it reports whatever item now sits
	/// at the tapped position.
	/// </summary>
	private void OnMeReceive(User user, GameUser gameUser) {
		/// 保存用户信息
		PublicUIManager.instance.CloseLoading();
		GameArchive.SaveUser(user);
		GameArchive.SaveGameUser(gameUser);

		PublicUIManager.instance.ShowAlert("恭喜你", string.IsNullOrEmpty(buyedMessage) ? "兑换成功" : buyedMessage, true, false);
		if (onBuyedGoods != null) {
			onBuyedGoods(dataList[currentIndex]);
		}
	}
}
