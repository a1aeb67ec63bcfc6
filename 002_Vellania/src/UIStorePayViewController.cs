/*
 * Runs WeChat Pay purchases from the pay view in four steps: a button click checks identity
 * verification and WeChat support, then asks storeAPI for an order; OnActionBuyCrystal checks the
 * order reply and opens WeChat Pay; OnWeChatPayResult sends the receipt for server verification;
 * OnActionVerifyReceipt hides the view and raises the purchase callbacks. The goods or product set
 * beforehand picks the id that is ordered, and the order number passes between steps in
 * WeChatPayUnity.instance.transactionId. Handlers are attached in Start and removed in OnDestroy.
 */
using System;
using UnityEngine;
    
public class UIStorePayViewController : UnityEngine.UI.ViewController
{
    public StoreAPI storeAPI;
    public UIPayView payView;
    public override UnityEngine.UI.UIView view { get { return payView; } }

    private Model.GoodsInfo goodsInfo;
    public Action<Model.GoodsInfo> onBuyedGoods;
    private Model.ProductInfo product;
    public Action<Model.ProductInfo> onBuyedProductByWeChatPay;
    public Action<string> onBuyedProduct;
    
    protected override void Start()
    {
        base.Start();
        WeChatPayUnity.instance.onWeChatPayResult += OnWeChatPayResult;
        payView.onClickWeChatPay += OnClickWeChatPay;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        WeChatPayUnity.instance.onWeChatPayResult -= OnWeChatPayResult;
        if (payView!=null) {
            payView.onClickWeChatPay -= OnClickWeChatPay;
        }
    }

    public void SetGoodsInfo(Model.GoodsInfo model, Sprite spr_goods) {
        goodsInfo = model;
        payView.SetGoodsInfo(model, spr_goods);
    }

    public void SetProduct(Model.ProductInfo model, Sprite spr_goods) {
        product = model;
        payView.SetProduct(model, spr_goods);
    }
    private void OnClickWeChatPay() {
        // Without verified credentials, the alert offers to open the verification screen instead
        // of buying.
        if (GameArchive.GetUser().IsCredentialVerified) {
            if (WeChatPayUnity.instance.IsPaySupported()) {
                // Without a product (or with an empty product id) the goods id is sent instead.
                if (product == null || string.IsNullOrEmpty(((IOSProductTemplate)product).Id)) {
                    // Loading stays up until OnActionBuyCrystal closes it.
                    PublicUIManager.instance.ShowLoading();
                    storeAPI.RequestBuyCrystal(goodsInfo.id, Model.PaymentType.WeChatPay, OnActionBuyCrystal);
                } else {
                    PublicUIManager.instance.ShowLoading();
                    storeAPI.RequestBuyCrystal(product.goodsId, Model.PaymentType.WeChatPay, OnActionBuyCrystal);
                }
            } else {
                PublicUIManager.instance.ShowAlert(string.Empty, "您没有安装微信，或者您的微信不支持微信支付，请升级微信。", true, false);
            }
        } else {
            PublicUIManager.instance.ShowAlert("提示", "根据国家规定，必须实名认证后，才能购买。", true, true, null, LevelManager.GotoCredentialVerifies, "取消", "验证身份");
        }
    }
    private void OnWeChatPayResult(Model.WeChatPayResult result) {
        switch (result.status) {
            case Model.WeChatPayStatus.Success:
                PublicUIManager.instance.ShowLoading();
                storeAPI.RequestVerifyReceiptWeChatPay(WeChatPayUnity.instance.transactionId, OnActionVerifyReceipt);
                break;
            case Model.WeChatPayStatus.Cancel:
                PublicUIManager.instance.ShowAlert("您已取消支付", string.Empty, true, false);
                break;
            // Any status other than Success or Cancel is reported as a payment error.
            default:
                PublicUIManager.instance.ShowAlert("微信支付错误", "微信支付错误，请重新支付。", true, false);
                break;
        }
    }
    private void OnActionBuyCrystal(Model.PaymentType paymentType, string orderNum, string timestamp, object resust) {
        PublicUIManager.instance.CloseLoading();
        // Only WeChatPay replies are handled; other payment types just close the loading
        // indicator.
        switch (paymentType) {
            case Model.PaymentType.WeChatPay:
                Model.WeChatPayUnifiedOrderResult model = (Model.WeChatPayUnifiedOrderResult)resust;
                // isReturnTrue is checked first, so returnMsg is shown when it is false, and
                // errCodeDes only when it holds but isResultTrue does not.
                if (!model.isReturnTrue) {
                    PublicUIManager.instance.ShowAlert(string.Empty, model.returnMsg, true, false);
                } else if (!model.isResultTrue) {
                    PublicUIManager.instance.ShowAlert(string.Empty, model.errCodeDes, true, false);
                } else {
                    // The order number is stored before payment opens, because OnWeChatPayResult
                    // reads it back to verify the receipt.
                    WeChatPayUnity.instance.transactionId = orderNum;
                    WeChatPayUnity.instance.CallWeChatPay(model.mchId, model.prepayId, model.nonceStr, timestamp, model.sign);
                }
                break;
        }
    }
    private void OnActionVerifyReceipt(int current, string productId) {
        payView.Hide();
        PublicUIManager.instance.CloseLoading();
        // Each callback fires only when set; the goods and product ones also need their model to
        // have been set, so several can fire for one purchase.
        if (onBuyedGoods!=null && goodsInfo!=null) {
            onBuyedGoods(goodsInfo);
        }
        if (onBuyedProductByWeChatPay!=null && product!=null) {
            onBuyedProductByWeChatPay(product);
        }
        if (onBuyedProduct!=null) {
            onBuyedProduct(productId);
        }
    }
}
