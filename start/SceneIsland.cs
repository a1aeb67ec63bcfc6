using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// A level island (Wood, Fire or Ice, the one LevelManager went to): its chapter list, the chosen
    /// chapter's card list, the chapter report, and the store (island cards and health for crystals,
    /// crystals for money), hidden until a shortage, the card-store button or a VIP reminder opens it.
    /// </summary>
    static void IslandScene()
    {
        GameObject root = new GameObject("Island");
        root.SetActive(false);
        UIIslandLevelManager level = root.AddComponent<UIIslandLevelManager>();
        ChapterPanel(level.panel_chapter);
        CardList(level.panel_cardList);
        level.panel_cardList.btn_cardStore.text = "购买岛主卡";
        Object.DestroyImmediate(level.panel_chapterReport.gameObject);
        level.panel_chapterReport = ChapterReport();
        level.panel_2dAnima.gameObject.SetActive(false);
        level.panel_welcome.btn_close.text = "进入小岛";
        level.panel_welcome.gameObject.SetActive(false);
        Object.DestroyImmediate(level.panel_store.gameObject);
        level.panel_store = Store();
        level.panel_store.transform.SetParent(root.transform, false);
        root.SetActive(true);
    }

    /// <summary>
    /// The store: three tabs (crystals, health, island cards), each a paged grid of goods that its
    /// tab shows with its own requests (StoreAPI); the order and pay panels open over it.
    /// </summary>
    static UIStoreManager Store()
    {
        UIStoreManager store = Root<UIStoreManager>("Store");
        store.gameObject.SetActive(false);
        store.panel_iosStore = Part(store, store.panel_iosStore, "CrystalStore");
        store.panel_health = Part(store, store.panel_health, "HealthStore");
        store.panel_card = Part(store, store.panel_card, "CardStore");
        store.btn_back.text = "离开商店";
        store.btn_buyNote.text = "购买说明";
        store.view_note.btn_close.text = "知道了";
        store.view_note.gameObject.SetActive(false);
        store.btn_vipTime.gameObject.SetActive(false);
        ToggleGroup tabs = store.gameObject.AddComponent<ToggleGroup>();
        store.tog_crystal.text = "水晶";
        store.tog_health.text = "体力";
        store.tog_card.text = "岛主卡";

        UIStoreOrderView order = Part(store, store.panel_health.orderView, "Order");
        store.panel_health.orderView = order;
        order.btn_buy.text = "兑换";
        order.btn_close.text = "关闭";
        order.gameObject.SetActive(false);
        Object.DestroyImmediate(store.panel_card.orderView.gameObject);
        store.panel_card.orderView = order;
        UIStorePayViewController pay = Part(store, store.panel_iosStore.panel_pay, "Pay");
        store.panel_iosStore.panel_pay = pay;
        pay.payView.btn_close.text = "关闭";
        pay.payView.gameObject.SetActive(false);

        GameObject prefabs = new GameObject("StorePrefabs");
        prefabs.SetActive(false);
        UIIOSProductItem product = Prefab<UIIOSProductItem>(prefabs, "ProductItem");
        product.txt_num.transform.SetParent(product.btn_buy.transform, false);
        Box(product, product.txt_description, "GiftBox");
        GoodsTab(store.panel_iosStore, store.tog_crystal, tabs, prefabs, product);
        UIGoodsItem health = Prefab<UIGoodsItem>(prefabs, "HealthItem");
        health.txt_info.transform.SetParent(health.btn_buy.transform, false);
        Box(health, health.img_priceIcon, "PriceBox");
        GoodsTab(store.panel_health, store.tog_health, tabs, prefabs, health);
        UIGoodsItem card = Prefab<UIGoodsItem>(prefabs, "CardItem");
        card.txt_info.transform.SetParent(card.btn_buy.transform, false);
        Box(card, card.img_priceIcon, "PriceBox");
        GoodsTab(store.panel_card, store.tog_card, tabs, prefabs, card);
        return store;
    }

    /// <summary>A part of the store made whole on its own (in place of the one filled too deep), under the store.</summary>
    static T Part<T>(UIStoreManager store, T filled, string name) where T : Component
    {
        if (filled != null)
        {
            Object.DestroyImmediate(filled.gameObject);
        }
        T part = Root<T>(name);
        part.transform.SetParent(store.transform, false);
        return part;
    }

    /// <summary>A box of the item holding this part (the item shows or hides the box).</summary>
    static void Box(Component item, Component part, string name)
    {
        GameObject box = new GameObject(name);
        box.transform.SetParent(item.transform, false);
        part.transform.SetParent(box.transform, false);
    }

    static T Prefab<T>(GameObject prefabs, string name) where T : Component
    {
        GameObject item = new GameObject(name);
        item.transform.SetParent(prefabs.transform, false);
        return item.AddComponent<T>();
    }

    /// <summary>
    /// A tab's panel (its grid, page buttons and flags), shown by its tab: one page (six goods) a cell,
    /// a page filling the grid's window.
    /// </summary>
    static void GoodsTab<T>(UIPanelBaseGoodsViewController<T> panel, Toggle tab, ToggleGroup tabs, GameObject prefabs, UIView item)
    {
        GridView grid = panel.gridView;
        ((RectTransform)grid.scroll.transform).sizeDelta = new Vector2(600, 400);
        grid.cellSize = new Vector2(600, 400);
        GridPageView page = Prefab<GridPageView>(prefabs, "Page");
        page.itemPrefab = item;
        grid.cellPrefab = page;
        panel.btn_left.text = "<";
        panel.btn_right.text = ">";
        panel.gameObject.SetActive(false);
        tab.group = tabs;
        tab.onValueChanged.AddListener(panel.gameObject.SetActive);
    }
}
