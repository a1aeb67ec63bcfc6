/*
 * Wraps the store endpoints as request actions: goods lists priced in crystals, buying cards or
 * health with crystals, the crystal product list, placing a crystal order and checking a WeChat
 * payment. Each class turns its stored parameters into an HttpTask with the auth headers in
 * ToTask. It reads the reply in two ParseReceive overloads, one for a LitJson JsonData and one for
 * a Hashtable, which read the same keys and have to stay in step. The orderNum that
 * ActionBuyCrystal returns is the value ActionVerifyReceiptWeChatPay sends back under the same
 * key.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using UnityEngine.Networking;

/// <summary>
/// 商店：岛主卡列表 (island cards, priced in crystals); the reply's message goes with the list.
/// </summary>
public class ActionGoodsCardList : BaseAction<GoodsInfo[], string>
{
    /// <summary>
    /// With no SetParameter here, the user id is taken from GameArchive at request time, before the
    /// headers are built.
    /// </summary>
    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Store/GoodsCardList",
            baseUrl = UrlManager.GetUrl("/Store/GoodsCardList"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        // The island cards are tagged GoodsType.Vip, the same type ActionBuyCard gives its
        // refreshed list.
        OnReceive(LitJsonUtils.ParseGoodsInfoArray(data["goodsList"], GoodsType.Vip), data.OptString("msg"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Convert.ToString turns a missing msg into an empty string rather than null; a missing
        // goodsList casts to a null ArrayList and is passed on as it is.
        OnReceive(JsonUtils.ParseGoodsInfoArray((ArrayList)hash["goodsList"], GoodsType.Vip), System.Convert.ToString(hash["msg"]));
    }
}

/// <summary>
/// 用水晶兑换岛主卡: the reply holds the player's islands, the card list again and a message.
/// </summary>
public class ActionBuyCard : BaseAction<Island[], GoodsInfo[], string>
{
    /// <summary>
    /// Chosen through SetParameter; HttpParameter sends it as invariant text, so 12 goes as "12".
    /// </summary>
    int goodsId;

    public void SetParameter(int goodsId)
    {
        userId = GameArchive.GetUserId();
        this.goodsId = goodsId;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Store/BuyCard",
            baseUrl = UrlManager.GetUrl("/Store/BuyCard"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>() { new HttpParameter("goodsId", goodsId) }
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        // The reply carries both the islands and the card list, so one purchase gives the caller
        // both to refresh.
        OnReceive(LitJsonUtils.ParseIslandArray(data["landList"]), LitJsonUtils.ParseGoodsInfoArray(data["goodsList"], GoodsType.Vip), data.OptString("msg"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseIslandArray((ArrayList)hash["landList"]), JsonUtils.ParseGoodsInfoArray((ArrayList)hash["goodsList"], GoodsType.Vip), System.Convert.ToString(hash["msg"]));
    }
}

/// <summary>
/// 商店：体力列表 (health bought with crystals).
/// </summary>
public class ActionGoodsHealthList : BaseAction<GoodsInfo[]>
{
    protected override HttpTask ToTask()
    {
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Store/GoodsHealthList",
            baseUrl = UrlManager.GetUrl("/Store/GoodsHealthList"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        // Same goods parser as the card list, but tagged GoodsType.Health.
        OnReceive(LitJsonUtils.ParseGoodsInfoArray(data["goodsList"], GoodsType.Health));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseGoodsInfoArray((ArrayList)hash["goodsList"], GoodsType.Health));
    }
}

/// <summary>
/// 用水晶兑换体力; the caller adds the health and takes the crystals.
/// </summary>
public class ActionBuyHealth : BaseAction
{
    int goodsId;

    public void SetParameter(int goodsId)
    {
        userId = GameArchive.GetUserId();
        this.goodsId = goodsId;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Store/BuyHealth",
            baseUrl = UrlManager.GetUrl("/Store/BuyHealth"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>() { new HttpParameter("goodsId", goodsId) }
        };
    }

    /// <summary>
    /// Nothing in the reply is read; a success only fires the callback with no arguments.
    /// </summary>
    protected override void ParseReceive(JsonData data)
    {
        OnReceive();
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive();
    }
}

/// <summary>
/// 商店：水晶列表 (crystals bought with money).
/// </summary>
public class ActionIOSProductList : BaseAction<ProductInfo[]>
{
    protected override HttpTask ToTask()
    {
        // As in the goods lists, the user id is read at request time because this action takes no
        // parameters.
        userId = GameArchive.GetUserId();
        return new HttpTask()
        {
            commandType = "/Store/ProductList",
            baseUrl = UrlManager.GetUrl("/Store/ProductList"),
            httpMethod = HttpMethod.Get,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        // Products come from productList and go through their own parser, not the goods parser.
        OnReceive(LitJsonUtils.ParseProductInfoArray(data["productList"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        OnReceive(JsonUtils.ParseProductInfoArray((ArrayList)hash["productList"]));
    }
}

/// <summary>
/// 下单购买水晶: the order number, its time stamp and the pay service's order (WeChat: its unified order).
/// </summary>
public class ActionBuyCrystal : BaseAction<PaymentType, string, string, object>
{
    int goodsId;
    /// <summary>
    /// Kept after the request so ParseReceive can hand it back to the caller as the first value.
    /// </summary>
    PaymentType paymentType;

    public void SetParameter(int goodsId, PaymentType paymentType)
    {
        userId = GameArchive.GetUserId();
        this.goodsId = goodsId;
        this.paymentType = paymentType;
    }

    /// <summary>
    /// The payment type goes as its int value under payType, next to the goods id.
    /// </summary>
    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Store/BuyCrystal",
            baseUrl = UrlManager.GetUrl("/Store/BuyCrystal"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>()
            {
                new HttpParameter("goodsId", goodsId),
                new HttpParameter("payType", (int)paymentType)
            }
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        // payInfo goes through the WeChat unified-order parser whatever the payment type, and the
        // payment type passed back comes from this object, not from the reply.
        OnReceive(paymentType, data.OptString("orderNum"), data.OptString("timestamp"), LitJsonUtils.ParseWeChatPayUnifiedOrderResult(data["payInfo"]));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // On this path a missing orderNum or timestamp becomes an empty string, and payInfo must
        // be a Hashtable or null, else the cast throws.
        OnReceive(paymentType, System.Convert.ToString(hash["orderNum"]), System.Convert.ToString(hash["timestamp"]), JsonUtils.ParseWeChatPayUnifiedOrderResult((Hashtable)hash["payInfo"]));
    }
}

/// <summary>
/// 微信支付后校验订单: the reply gives the player's crystals now and the product bought.
/// </summary>
public class ActionVerifyReceiptWeChatPay : BaseAction<int, string>
{
    /// <summary>
    /// Sent under the key orderNum, so it takes the order number that ActionBuyCrystal returned.
    /// </summary>
    string transactionId;

    public void SetParameter(string transactionId)
    {
        userId = GameArchive.GetUserId();
        this.transactionId = transactionId;
    }

    protected override HttpTask ToTask()
    {
        return new HttpTask()
        {
            commandType = "/Store/VerifyReceiptWeChatPay",
            baseUrl = UrlManager.GetUrl("/Store/VerifyReceiptWeChatPay"),
            httpMethod = HttpMethod.Post,
            headers = GetAuthAccountHeaders(),
            parameters = new List<HttpParameter>() { new HttpParameter("orderNum", transactionId) }
        };
    }

    protected override void ParseReceive(JsonData data)
    {
        // Both values come from the top level of the reply, unlike the list actions that read
        // nested arrays.
        OnReceive(data.OptInt32("crystal"), data.OptString("productId"));
    }

    protected override void ParseReceive(Hashtable hash)
    {
        // Convert.ToInt32 gives 0 for a missing crystal key and throws on text that is not a
        // number.
        OnReceive(System.Convert.ToInt32(hash["crystal"]), System.Convert.ToString(hash["productId"]));
    }
}
