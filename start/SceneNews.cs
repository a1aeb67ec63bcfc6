using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// The news: the list of news rows beside the advert tiles, and a news item's page (hidden
    /// until an item is opened). Its scene data is set before it wakes, as the scene held it.
    /// </summary>
    static void NewsScene()
    {
        GameObject root = new GameObject("News");
        root.SetActive(false);
        UINewsManager news = root.AddComponent<UINewsManager>();
        news.btn_back.text = "返回";

        // The list: a row per news item, its button carrying the item's title.
        news.gridView.scroll = new GameObject("NewsScroll").AddComponent<ScrollRect>();
        news.gridView.scroll.transform.SetParent(root.transform, false);
        ((RectTransform)news.gridView.scroll.transform).sizeDelta = new Vector2(600, 600);
        news.gridView.cellSize = new Vector2(600, 120);
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject row = new GameObject("NewsItem");
        row.transform.SetParent(prefabs.transform, false);
        news.gridView.cellPrefab = row.AddComponent<UINewsItem>();

        // An advert tile: its still picture, or its GIF player on the same image.
        news.advertPrefab.gameObject.SetActive(false);
        news.advertPrefab.gif_image.imgR_image = news.advertPrefab.rawImg;

        // A news item's page over the list.
        news.txt_title.transform.SetParent(news.panel_detail.transform, false);
        news.webView.transform.SetParent(news.panel_detail.transform, false);
        news.btn_closeDetail.transform.SetParent(news.panel_detail.transform, false);
        news.btn_chapter.transform.SetParent(news.panel_detail.transform, false);
        news.btn_closeDetail.text = "关闭";
        news.btn_chapter.text = "去闯关";
        news.panel_detail.gameObject.SetActive(false);

        root.SetActive(true);
    }

    /// <summary>
    /// A news item's event chapter: its card list, as on an island.
    /// </summary>
    static void IslandEventScene()
    {
        GameObject root = new GameObject("IslandEvent");
        root.SetActive(false);
        UIIslandEventManager cards = root.AddComponent<UIIslandEventManager>();
        CardList(cards);
        // The event chapter sells no card packs.
        Object.DestroyImmediate(cards.btn_cardStore.gameObject);
        Object.DestroyImmediate(cards.go_vip);
        root.SetActive(true);
    }

    /// <summary>
    /// The partner's New Year level loading its cards.
    /// </summary>
    static void Loading2017NewYear()
    {
        Root<UILoading2017NewYear>("Loading2017NewYear");
    }
}
