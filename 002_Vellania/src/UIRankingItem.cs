/*
 * One row of a ranking list. It shows a user's photo, name and either points or saved-animal
 * count, depending on the type. The zero-based row index is compared with the viewer's own ranking
 * number to highlight their row and to show the gift button only on rows below it. The top three
 * rows show star sprites in place of a number, and a gift click reports the row index.
 */
using Model;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIRankingItem : UITableViewCell
{
    public enum RankingType
    {
        Point,
        Animal
    }

    public Image img_background;
    public Sprite spr_normal_bg;
    public Sprite spr_select_bg;

    public RankingType type;
    public Text txt_ranking;
    public Image img_topStar;
    public Sprite spr_top1;
    public Sprite spr_top2;
    public Sprite spr_top3;

    public RawImage rawimg_photo;
    public Text txt_name;
    public Text txt_info;
    public Button btn_gift;

    public User model;
    private bool isTop3;

    public Action<int> onClickEncourage;

    private void Start()
    {
        btn_gift.onClick.AddListener(OnClickEncourage);
    }

    private void Update()
    {

    }

    public void SetModel(RankingType type, int myRankingNum, User model, GameUser gameUser)
    {
        this.model = model;
        this.type = type;

        rawimg_photo.texture = model.avatar;

        if (!string.IsNullOrEmpty(model.avatarUrl) && model.avatar == null)
        {
            NetworkOperate.instance.LoadPhoto(model, OnLoadPhoto);
        }

        // Index 0, 1 and 2 count as top three. Index 3 shows "4".
        isTop3 = index < 3;

        // myRankingNum must be on the same zero-based scale as index, or the wrong row is
        // highlighted.
        img_background.overrideSprite = myRankingNum == index ? spr_select_bg : spr_normal_bg;
        img_topStar.enabled = isTop3;

        // With myRankingNum 4, row 5 shows the gift button and row 3 hides it. A Received
        // encourage status greys it out instead.
        bool canGift = index > myRankingNum;
        btn_gift.gameObject.SetActive(canGift);
        btn_gift.interactable = canGift && gameUser.encourageStatus != EncourageStatus.Received;

        // A type not listed here leaves txt_info as it was.
        switch (type)
        {
            case RankingType.Point: txt_info.text = string.Format("积分:{0}", gameUser.point); break;
            case RankingType.Animal: txt_info.text = string.Format("动物:{0}", gameUser.saveAnimalCount); break;
        }

        txt_name.text = model.nickname;

        txt_ranking.enabled = !isTop3;

        if (txt_ranking.enabled)
        {
            txt_ranking.text = (index + 1).ToString();
        }
        else
        {
            // Each top-three index gets its own sprite, for example index 2 gets spr_top3.
            switch (index)
            {
                case 0:
                    {
                        img_topStar.overrideSprite = spr_top1;
                        break;
                    }
                case 1:
                    {
                        img_topStar.overrideSprite = spr_top2;
                        break;
                    }
                case 2:
                    {
                        img_topStar.overrideSprite = spr_top3;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Reports the row index, not the User, so the receiver must map it back to an entry.
    /// </summary>
    private void OnClickEncourage()
    {
        if (onClickEncourage != null)
            onClickEncourage(index);
    }

    private void OnLoadPhoto(User user, UnityEngine.Texture2D texture, bool isError)
    {
        // Only a successful load for the bound user is cached, so a failed or outdated load leaves
        // the avatar null and the next bind tries again.
        if (!isError && model.id == user.id)
        {
            model.avatar = texture;
            rawimg_photo.texture = texture;
        }
    }

}
