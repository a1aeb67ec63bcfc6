namespace Model
{
    /// <summary>
    /// IOS验证信息
    /// </summary>
    public class VerifyReceiptInfoIOS
    {
        /// <summary>
        /// 物品
        /// </summary>
        public string productIdentifier;
        /// <summary>
        /// 状态
        /// </summary>
        public string state;
        /// <summary>
        /// 验证码
        /// </summary>
        public string receipt;
        /// <summary>
        /// Id
        /// </summary>
        public string transactionIdentifier;
    }
}
