// Stand-in for the WeChat pay plugin (its native side is not in the repo): only the members the game calls.
using System;
using Model;

/// <summary>
/// WeChat is not installed: pay is not supported, and a pay call answers cancelled (unpaid),
/// unless a test sets <see cref="paySupported"/> and <see cref="answer"/> itself.
/// </summary>
public partial class WeChatPayUnity
{
    public static WeChatPayUnity instance = new WeChatPayUnity();

    public event Action<WeChatPayResult> onWeChatPayResult;
    public string transactionId { get; set; }

    /// <summary>Set only by a test's own call.</summary>
    public bool paySupported;
    /// <summary>What a pay call answers; unpaid (cancelled) unless a test sets it.</summary>
    public WeChatPayStatus answer = WeChatPayStatus.Cancel;
    /// <summary>The last pay call's prepay id (what the game asked the wallet to pay).</summary>
    public string lastPrepayId;

    public bool IsPaySupported()
    {
        return paySupported;
    }

    public void CallWeChatPay(string mchId, string prepayId, string nonceStr, string timestamp, string sign)
    {
        lastPrepayId = prepayId;
        if (onWeChatPayResult != null)
        {
            onWeChatPayResult(new WeChatPayResult { status = answer, transaction = transactionId });
        }
    }
}
