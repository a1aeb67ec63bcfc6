/*
 * Pairs one lottery entry with the sprite drawn over the image's own sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Model;

public class UILotteryItem : MonoBehaviour
{
    public Image img_item;
    public LotteryItem model;

    public void SetItem(LotteryItem item, Sprite spr)
    {
        model = item;
        img_item.overrideSprite = spr;
    }
}
