namespace Model
{
    /// <summary>
    /// 支付方式 (passed to and returned by StoreAPI.RequestBuyCrystal; the number is not shown by
    /// the repo)
    /// </summary>
    public enum PaymentType
    {
        WeChatPay = 1   // 微信支付
    }
}
