/*
 * Table cell for a news entry. It shows the cover, loads it only when a URL exists and nothing is
 * cached, and passes the NewsInfo to onClickDetail on tap.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Model;

public class UINewsItem : UITableViewCell
{
    public RawImage rawImg;
    public Button btn_detail;

    public Action<NewsInfo> onClickDetail;

    public GameObject go_flag;
    public Text txt_flag;
    public Text txt_time;

    public NewsInfo model { get; private set; }

    void Start()
    {
        btn_detail.onClick.AddListener(OnClickDetail);
    }

    public void SetModel(NewsInfo model)
    {
        this.model = model;
        rawImg.texture = model.coverImage;
        if (!string.IsNullOrEmpty(model.coverImageUrl) && model.coverImage == null)
        {
            NetworkOperate.instance.LoadNewsImage(model, OnLoadNewsImage);
        }
    }

    void OnLoadNewsImage(NewsInfo news, Texture2D texture, bool isError)
    {
        news.coverImage = texture;
        // The texture is cached on the news item regardless of errors. It is shown only when there
        // is no error and this cell still holds the same news id.
        if (!isError && model.id == news.id)
        {
            rawImg.texture = texture;
        }
    }

    void OnClickDetail()
    {
        if (onClickDetail != null)
        {
            onClickDetail(model);
        }
    }
}
