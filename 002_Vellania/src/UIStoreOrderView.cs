/*
 * Order confirmation dialog for one goods entry. SetGoodsInfo keeps the model and fills the text
 * and both images; the buy button hands that stored model to onBuyGoods, so SetGoodsInfo must run
 * before a buy click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStoreOrderView : UIView 
{
	public Text txt_info;
	public Text txt_count;
	public Text txt_price;
	public Image img_goods;
	public RawImage rawimg_goods;
	public Button btn_close;
	public Button btn_buy;
	public Action<Model.GoodsInfo> onBuyGoods;

	private Model.GoodsInfo goodsInfo;

	protected override void Start () 
	{
		base.Start ();
		btn_close.onClick.AddListener (Hide);
		btn_buy.onClick.AddListener (OnClickBuy);
	}
		
	void Update () 
	{
	}

	public void SetGoodsInfo(Model.GoodsInfo model, Sprite spr_goods)
	{
		goodsInfo = model;
		txt_info.text = goodsInfo.description;
		txt_count.text = string.Format("x{0}",model.info);
		txt_price.text = goodsInfo.price.ToString("F0");
		img_goods.overrideSprite = spr_goods;
		rawimg_goods.texture = model.image;
		rawimg_goods.SetNativeSize();
		// Vip goods show the raw texture; every other type shows the sprite.
		img_goods.gameObject.SetActive (goodsInfo.type != Model.GoodsType.Vip);
		rawimg_goods.gameObject.SetActive (goodsInfo.type == Model.GoodsType.Vip);
	}

	private void OnClickBuy()
	{
		if (onBuyGoods != null)
		{
			onBuyGoods (goodsInfo);
		}
	}
}
