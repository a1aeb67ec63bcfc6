/*
 * Shop cell for one goods entry. SetModel fills images and labels by goods type, and for Vip goods
 * may start an image download; the buy button passes the cell's id to onClickBuy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGoodsItem : BaseTableViewCell
{
	public Image img_goods;
	public RawImage rawImg_goods;
	public Text txt_info;
	public Button btn_buy;
	public Image img_priceIcon;
	public Text txt_price;
	public Action<int> onClickBuy;
	public Material grayMaterial;
	public Model.GoodsInfo goods;

	protected override void Start () 
	{
		btn_buy.onClick.AddListener (OnClickBuy);
	}

	public void SetModel(Model.GoodsInfo model,  Sprite goodsIcon, Sprite priceIcon)
	{
		goods = model;
		// Only one of the two images is enabled: the raw image for Vip (island card) goods, the sprite
		// image for every other type.
		rawImg_goods.enabled = goods.type == Model.GoodsType.Vip;
		img_goods.enabled = !rawImg_goods.enabled;
		switch (goods.type) {
			case Model.GoodsType.Vip:
				if (txt_info != null) {
					txt_info.text = goods.name;
				}
				rawImg_goods.texture = goods.image;
				rawImg_goods.SetNativeSize ();
				// Status 0 draws the image normally; any other status draws it with grayMaterial.
				rawImg_goods.material = goods.status == 0 ? null : grayMaterial;
				// Downloads only when a URL exists and no texture is cached on the model yet.
				if (!string.IsNullOrEmpty(goods.imageUrl) && goods.image == null) {
					NetworkOperate.instance.LoadGoodsImage (goods,OnLoadGoodsImage);
				}
				// Statuses 0 and 2 show the icon and a whole-number price, e.g. 12.4 as "12";
				// status 1 hides the icon and shows a centered fixed label.
				switch (goods.status) {
					case 0:
					case 2:
						img_priceIcon.rectTransform.parent.gameObject.SetActive (true);
						img_priceIcon.overrideSprite = priceIcon;
						txt_price.text = goods.price.ToString ("F0");
						txt_price.alignment = TextAnchor.MiddleLeft;
						break;
					case 1:
						img_priceIcon.rectTransform.parent.gameObject.SetActive (false);
						txt_price.alignment = TextAnchor.MiddleCenter;
						txt_price.text = "已购买";
						break;
				}
				break;
			case Model.GoodsType.Crystal:
				img_goods.overrideSprite = goodsIcon;
				img_goods.SetNativeSize ();
				if (txt_info != null) {
					txt_info.text = string.Format ("x{0}", goods.info);
				}
				txt_price.text = goods.price.ToString ("C");
				break;
			case Model.GoodsType.Health:
				img_goods.overrideSprite = goodsIcon;
				img_goods.SetNativeSize ();
				img_priceIcon.rectTransform.parent.gameObject.SetActive (true);
				img_priceIcon.overrideSprite = priceIcon;
				if (txt_info != null) {
					txt_info.text = string.Format ("x{0}", goods.info);
				}
				txt_price.text = goods.price.ToString ("F0");
				txt_price.alignment = TextAnchor.MiddleLeft;
				break;
		}
	}

	/// <summary>
	/// Caches the texture on the model even on error, but shows it only if this reused cell still
	/// holds the same goods id.
	/// </summary>
	private void OnLoadGoodsImage(Model.GoodsInfo model, Texture2D texture,bool isError)
	{
		model.image = texture;
		if (!isError && model.id == goods.id) {
			rawImg_goods.texture = texture;
			rawImg_goods.SetNativeSize ();
		}
	}

	private void OnClickBuy()
	{
		if (onClickBuy != null) {
			// id is the row index set by the table view when the cell is placed.
			onClickBuy (id);
		}
	}
}
