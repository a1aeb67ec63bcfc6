/*
 * Generic base for paged goods grids, holding the item list, two sprites and a purchase callback
 * typed by item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public abstract class UIPanelBaseGoods<T> : GridView
{
    public string note;
    public Sprite spr_price;
    public Sprite spr_goods;
    public Action<T> onBuyedGoods;

    protected int currentIndex;
    public List<T> goodsList = new List<T>();
}
