/*
 * Same row as UIAddFriend but on BaseTableViewCell with a UnityAction callback. SetModel fills the
 * text and photo and may start a photo load. The add button reports the bound User.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAddFriendCell : BaseTableViewCell
{
    public RawImage rawimg_photo;
    public Text txt_info;
    public Button btn_add;

    private User model;

    public UnityAction<User> onClickAddFriend;

    protected override void Start()
    {
        // Calls the base Start first so its setup still runs before the add listener is attached.
        base.Start();
        btn_add.onClick.AddListener(OnClickAdd);
    }

    public void SetModel(User model)
    {
        this.model = model;
        txt_info.text = string.Format("{0}\n {1}岁\n<size=18>{2}</size>", model.nickname, model.age, model.school);
        rawimg_photo.texture = model.avatar;

        // Fetches only when a URL exists and no texture is cached, so binding the same user again
        // sends no new request.
        if (!string.IsNullOrEmpty(model.avatarUrl) && model.avatar == null)
        {
            NetworkOperate.instance.LoadPhoto(model, OnLoadPhoto);
        }
    }

    private void OnLoadPhoto(User user, Texture2D texture, bool isError)
    {
        if (!isError && model.id == user.id)
        {
            model.avatar = texture;
            rawimg_photo.texture = texture;
        }
    }

    private void OnClickAdd()
    {
        if (onClickAddFriend != null)
        {
            onClickAddFriend(model);
        }
    }
}
