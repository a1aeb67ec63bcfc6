/*
 * Table cell for one inbox message. SetModel fills the title, content, date and new-flag, then
 * chooses per message type which action buttons show and whether the icon is a fixed sprite or the
 * sender's avatar. Friend and encourage messages use the avatar, fetched lazily over the network
 * and cached on the User; other types use a sprite. Button clicks are bound once in Start and
 * report the cell index through onClickOK and onClickIgnore, leaving the action to whoever set
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
using System;

public class UIMessage : UITableViewCell
{
    public GameObject go_msgIcon;
    public Image img_type;
    public Sprite spr_appeal;
    public Sprite spr_giveCrystal;
    public Sprite spr_feedback;

    public GameObject go_rawImg;
    public RawImage rawimg;

    public GameObject img_newFlag;
    public Text txt_title;
    public Text txt_time;
    public Text txt_message;

    public GameObject buttonGroup;
    public Button btn_ok;
    public Text btnName_ok;
    public Button btn_ignore;
    public Text btnName_ignore;

    private MessageInfo model;

    /// <summary>
    /// Receive the base cell's index rather than the message itself.
    /// </summary>
    public Action<int> onClickOK;
    public Action<int> onClickIgnore;

    protected override void Start()
    {
        base.Start();

        // Bound once here. SetModel only changes labels, visibility and interactability, so the
        // same two handlers serve every message this cell shows.
        btn_ok.onClick.AddListener(OnClickOK);
        btn_ignore.onClick.AddListener(OnClickIgnore);
    }

    void Update()
    {

    }

    public void SetModel(MessageInfo model)
    {
        this.model = model;

        txt_title.text = model.title;
        txt_message.text = model.content;
        // The new-flag shows only for status 0. The date is written in year-month-day form without
        // the time of day.
        img_newFlag.SetActive(model.status == 0);
        txt_time.text = model.time.ToString("yyyy-MM-dd");
        // giveCrystal messages have no buttons, so their case inside the switch below is never
        // reached; their icon is chosen here.
        buttonGroup.SetActive(model.type != MessageType.GiveCrystal);
        // isImgIcon chooses between the sprite icon and the avatar RawImage. The default icon
        // stays for any type the switch below leaves alone.
        bool isImgIcon = true;
        Sprite icon = model.type == MessageType.GiveCrystal ? spr_giveCrystal : spr_appeal;

        if (buttonGroup.activeSelf)
        {
            switch (model.type)
            {
                case MessageType.Friend:
                    // otherStatus 1 offers confirm and ignore. Status 2 shows a disabled OK button
                    // with the already-added label and hides ignore.
                    if (model.otherStatus == 1)
                    {
                        btnName_ok.text = "确认添加";
                        btnName_ignore.text = "忽略";
                        btn_ok.interactable = true;
                        btn_ok.gameObject.SetActive(true);
                        btn_ignore.gameObject.SetActive(true);
                    }
                    else if (model.otherStatus == 2)
                    {
                        btnName_ok.text = "已添加";
                        btn_ok.interactable = false;
                        btn_ok.gameObject.SetActive(true);
                        btn_ignore.gameObject.SetActive(false);
                    }
                    isImgIcon = false;
                    break;
                case MessageType.Feedback:
                    btnName_ok.text = "查看";
                    btn_ok.interactable = true;
                    btn_ok.gameObject.SetActive(true);
                    btn_ignore.gameObject.SetActive(false);
                    icon = spr_feedback;
                    break;
                case MessageType.Appeal:
                    btnName_ok.text = "查看";
                    btn_ok.interactable = true;
                    btn_ok.gameObject.SetActive(true);
                    btn_ignore.gameObject.SetActive(false);
                    icon = spr_appeal;
                    break;
                case MessageType.GiveCrystal:
                    icon = spr_giveCrystal;
                    break;
                case MessageType.Encourage:
                    btnName_ok.text = "去鼓励";
                    btn_ok.interactable = true;
                    btn_ok.gameObject.SetActive(true);
                    btn_ignore.gameObject.SetActive(false);
                    isImgIcon = false;
                    break;
            }
        }

        // Exactly one of the two icon objects is active at a time.
        go_msgIcon.SetActive(isImgIcon);
        go_rawImg.SetActive(!isImgIcon);

        if (isImgIcon)
        {
            img_type.overrideSprite = icon;
        }

        if (!isImgIcon)
        {
            // Fetch the avatar only when a URL exists and nothing is cached yet, clearing the
            // recycled cell's old one meanwhile; otherwise show the cached texture, which may be null.
            if (!string.IsNullOrEmpty(model.user.avatarUrl) && model.user.avatar == null)
            {
                rawimg.texture = null;
                NetworkOperate.instance.LoadPhoto(model.user, OnLoadPhoto);
            }
            else
            {
                rawimg.texture = model.user.avatar;
            }
        }
    }

    /// <summary>
    /// The downloaded texture is cached on the User whatever the outcome. It is shown only when
    /// there is no error and this cell still holds a message from the same user, since the cell may
    /// have been given another model meanwhile.
    /// </summary>
    void OnLoadPhoto(User user, Texture2D texture, bool isError)
    {
        user.avatar = texture;
        if (!isError && model.user.id == user.id)
        {
            rawimg.texture = texture;
        }
    }

    void OnClickOK()
    {
        if (onClickOK != null)
        {
            onClickOK(this.index);
        }
    }

    void OnClickIgnore()
    {
        if (onClickIgnore != null)
        {
            onClickIgnore(this.index);
        }
    }
}
