/*
 * Store cell for one product: shows its icon, a count taken from the product id, an optional bonus
 * line and the price, and passes the cell's id to onClickBuy on tap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIIOSProductItem : BaseTableViewCell 
{
	public Image img_goods;
	public RawImage rawImg_goods;
	public Text txt_num;
	public Button btn_buy;
	public Text txt_price;
	public Text txt_description;
	public Action<int> onClickBuy;
	public Model.ProductInfo goods;
	protected override void Start () 
	{
		btn_buy.onClick.AddListener (OnClickBuy);
	}

	public void SetModel(Model.ProductInfo model, Sprite goodsIcon)
	{
		goods = model;
		rawImg_goods.enabled = false;
		img_goods.enabled = !rawImg_goods.enabled;
		img_goods.overrideSprite = goodsIcon;
		img_goods.SetNativeSize ();
		// The count is the fourth dot-separated part of Id, e.g. "a.b.c.60" gives "x 60"; fewer
		// parts or a non-number there throws.
		txt_num.text = string.Format ("x {0}", int.Parse(model.Id.Split ('.') [3]));
		if (goods.Description.Contains ("赠送")) {
			txt_description.rectTransform.parent.gameObject.SetActive (true);
			txt_description.text = goods.Description.Substring (goods.Description.IndexOf ("赠送"));
		} else {
			txt_description.rectTransform.parent.gameObject.SetActive (false);
		}
		txt_price.text = string.Format ("¥ {0}", goods.Price);
	}

	private void OnClickBuy()
	{
		if (onClickBuy != null) {
			onClickBuy (id);
		}
	}
}
