namespace Model
{
    /// <summary>
    /// 微信统一下单结果
    /// </summary>
    public class WeChatPayUnifiedOrderResult
    {
        /// 微信支付文档地址
        /// https://pay.weixin.qq.com/wiki/doc/api/app/app.php?chapter=9_1
        public string returnCode;               // 返回状态码(SUCCESS或FAIL
        /// <summary>
        /// The following fields are filled only when returnCode is SUCCESS.
        /// </summary>
        public string returnMsg;                // 返回信息，如非空，为错误原因
                                                // 以下字段在return_code为SUCCESS的时候有返回
        public string appId;                    // 应用Id
        public string mchId;                    // 商户号
        public string deviceInfo;             
        public string nonceStr;                 // 随机字符串
        public string sign;                     // 签名
        public string resultCode;               // 业务结果(SUCCESS或FAIL)
        public string errCode;                  // 错误代码
        public string errCodeDes;               // 错误代码描述
        public string tradeType;                // 交易类型
        public string prepayId;                 // 预支付交易会话标识（交易id）  

        /// <summary>
        /// 返回状态
        /// </summary>
        public bool isReturnTrue
        {
            // Calls Equals on returnCode itself, so a null returnCode throws here, while
            // isResultTrue treats null as false.
            get { return returnCode.Equals("SUCCESS"); }
        }

        /// <summary>
        /// 业务结果
        /// </summary>
        public bool isResultTrue
        {
            // The constant comes first, so a missing resultCode yields false.
            get { return "SUCCESS".Equals(resultCode); }
        }


        // 其他参数参考微信文档地址，上面地址已注释
    }


    /// <summary>
    /// 微信支付结果状态
    /// </summary>
    public enum WeChatPayStatus
    {
        /// <summary>
        /// The explicit values match the status codes in the payment result: 0, -1 and -2.
        /// </summary>
        Success = 0,    // 支付成功
        Fail = -1,      // 支付失败
        Cancel = -2     // 取消支付
    }

    /// <summary>
    /// 微信支付结果封装类
    /// </summary>
    public class WeChatPayResult
    {
        public WeChatPayStatus status;
        public string msg;
        public string openId;
        public string transaction;
    }
}
