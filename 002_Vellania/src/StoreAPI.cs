/*
 * Sends the store's requests through one action object per request kind, each created on first use
 * by a shared factory. The factory attaches the PublicUIManager handlers for errors, not-logged-in
 * and forced upgrade, plus a forwarder for crystal shortages. Each Request method sets its
 * callback and, where needed, its parameters, then runs the action. Verifying a WeChat Pay receipt
 * also stores the returned crystal count before calling back. OnDestroy releases every created
 * action.
 */
using System;
using Model;
using UnityEngine;

/// <summary>
/// The store's requests (island cards and health for crystals, crystals for money), one action each;
/// each panel of the store has its own.
/// </summary>
public class StoreAPI : MonoBehaviour
{
    /// <summary>
    /// 水晶不足 (each panel adds its own handler)
    /// </summary>
    public Action<string, string> onLackCrystal;

    /// <summary>
    /// All stay null until first requested. They share the BaseActionNoReceive base, which lets
    /// OnDestroy and Create treat them alike.
    /// </summary>
    private ActionGoodsCardList action_goodsCardList;
    private ActionBuyCard action_buyCard;
    private ActionMe action_me;
    private ActionGoodsHealthList action_goodsHealthList;
    private ActionBuyHealth action_buyHealth;
    private ActionIOSProductList action_productList;
    private ActionBuyCrystal action_buyCrystal;
    private ActionVerifyReceiptWeChatPay action_verifyReceipt;

    private void OnDestroy()
    {
        // The array copies the current field values. Null entries, from requests never made, are
        // skipped in the loop.
        BaseActionNoReceive[] actions = { action_goodsCardList, action_buyCard, action_me, action_goodsHealthList, action_buyHealth, action_productList, action_buyCrystal, action_verifyReceipt };
        foreach (BaseActionNoReceive action in actions)
        {
            if (action != null)
            {
                action.RemoveAllAction();
            }
        }
    }

    /// <summary>
    /// The new() constraint lets one method build any of the eight action types. Every action
    /// therefore gets the same four handlers, including the crystal-shortage forwarder.
    /// </summary>
    private T Create<T>() where T : BaseActionNoReceive, new()
    {
        T action = new T();
        action.onError = PublicUIManager.instance.OnActionError;
        action.onNotLogin = PublicUIManager.instance.OnNotLogin;
        action.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
        // Bound to the private forwarder, not to the field itself. A handler assigned to
        // onLackCrystal after creation is still reached.
        action.onLackCrystal = OnLackCrystal;
        return action;
    }

    private void OnLackCrystal(string title, string msg)
    {
        if (onLackCrystal != null)
        {
            onLackCrystal(title, msg);
        }
    }

    public void RequestGoodsCardList(Action<GoodsInfo[], string> callback)
    {
        if (action_goodsCardList == null)
        {
            action_goodsCardList = Create<ActionGoodsCardList>();
        }
        // onReceive is overwritten per call, so only the latest caller's callback is held.
        action_goodsCardList.onReceive = callback;
        action_goodsCardList.Run();
    }

    public void RequestBuyCard(GoodsInfo goods, Action<Island[], GoodsInfo[], string> callback)
    {
        if (action_buyCard == null)
        {
            action_buyCard = Create<ActionBuyCard>();
        }
        action_buyCard.onReceive = callback;
        // Only the goods id is sent. A null goods throws here, before anything is requested.
        action_buyCard.SetParameter(goods.id);
        action_buyCard.Run();
    }

    public void RequestActionMe(Action<User, GameUser> callback)
    {
        if (action_me == null)
        {
            action_me = Create<ActionMe>();
        }
        action_me.onReceive = callback;
        action_me.Run();
    }

    public void RequestGoodsHealthList(Action<GoodsInfo[]> callback)
    {
        if (action_goodsHealthList == null)
        {
            action_goodsHealthList = Create<ActionGoodsHealthList>();
        }
        action_goodsHealthList.onReceive = callback;
        action_goodsHealthList.Run();
    }

    public void RequestBuyHealth(GoodsInfo goods, Action callback)
    {
        if (action_buyHealth == null)
        {
            action_buyHealth = Create<ActionBuyHealth>();
        }
        action_buyHealth.onReceive = callback;
        action_buyHealth.SetParameter(goods.id);
        action_buyHealth.Run();
    }

    public void RequestIOSProductList(Action<ProductInfo[]> callback)
    {
        if (action_productList == null)
        {
            action_productList = Create<ActionIOSProductList>();
        }
        action_productList.onReceive = callback;
        action_productList.Run();
    }

    public void RequestBuyCrystal(int goodsId, PaymentType paymentType, Action<PaymentType, string, string, object> callback)
    {
        if (action_buyCrystal == null)
        {
            action_buyCrystal = Create<ActionBuyCrystal>();
        }
        action_buyCrystal.onReceive = callback;
        action_buyCrystal.SetParameter(goodsId, paymentType);
        action_buyCrystal.Run();
    }

    /// <summary>
    /// 校验微信支付订单: the crystals the server now counts are saved before the callback.
    /// </summary>
    public void RequestVerifyReceiptWeChatPay(string transactionId, Action<int, string> callback)
    {
        if (action_verifyReceipt == null)
        {
            action_verifyReceipt = Create<ActionVerifyReceiptWeChatPay>();
        }
        // Wraps the caller's callback: first the archived game user's crystal count is set to the
        // server's value and saved, then the caller is told. Screens reading the archive in the
        // callback therefore see the new total.
        action_verifyReceipt.onReceive = (current, productId) =>
        {
            GameArchive.GetGameUser().crystal = current;
            GameArchive.SaveGameUser();
            callback(current, productId);
        };
        action_verifyReceipt.SetParameter(transactionId);
        action_verifyReceipt.Run();
    }
}
