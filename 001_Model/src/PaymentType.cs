namespace Model
{
    /// <summary>
    /// 支付方式 (passed to and returned by StoreAPI.RequestBuyCrystal)
    /// </summary>
    public enum PaymentType
    {
        WeChatPay = 1   // 微信支付
    }
}
