/*
 * Payment dialog for either a goods entry or a product. Each setter fills the description, count
 * and image, hides the iOS button and shows the WeChat button labelled with the price to two
 * decimals, e.g. 6 as "¥ 6.00". Clicks go to the matching Action if one is set; close hides the
 * view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPayView : UIView
{
	public Text txt_info;
	public Text txt_count;
	public Image img_goods;
	public Button btn_close;
	public Button btn_weChatPay;
	public Action onClickWeChatPay;
	public Action onClickIOSPay;
	public Button btn_iOSPay;

	protected override void Start () 
	{
		base.Start ();
		btn_close.onClick.AddListener (Hide);
		btn_weChatPay.onClick.AddListener (OnClickWeChatPay);
		btn_iOSPay.onClick.AddListener (OnClickIOSPay);
	}

	private void OnClickWeChatPay()
	{
		if (onClickWeChatPay != null) {
			onClickWeChatPay ();
		}
	}

	private void OnClickIOSPay()
	{
		if (onClickIOSPay != null) {
			onClickIOSPay ();
		}
	}

	public void SetGoodsInfo(Model.GoodsInfo model, Sprite spr_goods)
	{
		txt_info.text = model.description;
		txt_count.text = model.info;
		img_goods.overrideSprite = spr_goods;
		btn_iOSPay.SetActive (false);
		btn_weChatPay.SetActive (true);
		btn_weChatPay.text = string.Format ("¥ {0}",model.price.ToString("F2"));
	}

	public void SetProduct(Model.ProductInfo model, Sprite spr_goods)
	{
		txt_info.text = model.Description;
		// The count is the fourth dot-separated part of Id, shown as text without parsing.
		txt_count.text = string.Format ("x{0}", model.Id.Split ('.') [3]);
		img_goods.overrideSprite = spr_goods;
		btn_iOSPay.SetActive (false);
		btn_weChatPay.SetActive (true);
		btn_weChatPay.text = string.Format ("¥ {0}",model.Price.ToString("F2"));
	}
}
