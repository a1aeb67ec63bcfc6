/*
 * One day's slot in the daily check-in. SetItem fills the prop icon and a title formatted with
 * number, and SetTheme applies a background sprite and one material to both images. The three
 * state methods switch the sign text, button, button sound and effect together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIDaily : MonoBehaviour
{
    public PropItem item;
    public Button btn_checkIn;
    public ButtonSound btnSound;
    public Text txt_title;
    public Text txt_sign;
    public Image img_prop;
    public Image img_effect;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetItem(PropItem item, int number, int day, Sprite sprite)
    {
        this.item = item;
        img_prop.sprite = sprite;
        txt_title.text = string.Format("第{0}天", number);
    }

    public void SetTheme(DailyTheme theme)
    {
        btn_checkIn.image.overrideSprite = theme.spr_bg;
        img_prop.material = theme.material;
        btn_checkIn.image.material = theme.material;
    }

    /// <summary>
    /// Today's slot: clickable, with sound and effect, and no sign text.
    /// </summary>
    public void SetCurrentState()
    {
        txt_sign.enabled = false;
        btn_checkIn.enabled = true;
        btnSound.enabled = true;
        img_effect.enabled = true;
    }

    public void SetNormalState()
    {
        txt_sign.enabled = false;
        btn_checkIn.enabled = false;
        btnSound.enabled = false;
        img_effect.enabled = false;
    }

    /// <summary>
    /// Already signed: only the sign text shows, and the button is inert.
    /// </summary>
    public void SetSignState()
    {
        txt_sign.enabled = true;
        btn_checkIn.enabled = false;
        btnSound.enabled = false;
        img_effect.enabled = false;
    }
}

[Serializable]
public class DailyTheme
{
    public Sprite spr_bg;
    public Material material;
}
