/*
 * Shows a prize icon and count, or hides itself for a count of zero or less. A null sprite leaves
 * the Image's own sprite visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPKPrizeItem : UIView
{
    [SerializeField]
    private Image img_icon;
    [SerializeField]
    private Text txt_num;

    public void Show(int count, Sprite sprite = null)
    {
        if (count > 0)
        {
            this.SetActive(true);
            this.img_icon.overrideSprite = sprite;
            this.txt_num.text = string.Format("{0}", count);
        }
        else
        {
            this.SetActive(false);
        }
    }
}
