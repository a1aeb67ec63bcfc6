/*
 * Shows a User in a list row with nickname, age and school, plus their photo, and loads the photo
 * from the network when there is a URL but no texture yet. The add button passes the User from the
 * latest SetModel to onClickAddFriend.
 */
using Model;
using System;
using UnityEngine.UI;

public class UIAddFriend : UITableViewCell
{
    public RawImage rawimg_photo;
    public Text txt_info;
    public Button btn_add;
    private User model;

    public Action<User> onClickAddFriend;

    private void Start()
    {
        btn_add.onClick.AddListener(OnClickAdd);
    }

    public void SetModel(User model)
    {

        this.model = model;

        txt_info.text = string.Format("{0}\n {1}岁\n<size=18>{2}</size>", model.nickname, model.age, model.school);
        rawimg_photo.texture = model.avatar;

        if (!string.IsNullOrEmpty(model.avatarUrl) && model.avatar == null)
        {
            NetworkOperate.instance.LoadPhoto(model, OnLoadPhoto);
        }
    }

    private void OnLoadPhoto(User user, UnityEngine.Texture2D texture, bool isError)
    {
        // The id check matters because a later SetModel may have bound another user before the
        // load returns; the texture is cached on the model only on success for the current user.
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
