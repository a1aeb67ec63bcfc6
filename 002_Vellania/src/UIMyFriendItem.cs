/*
 * Friend row that shows nickname, age, school, a gender icon and a photo. The photo loads when a
 * URL exists but no texture is cached.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriendItem : UITableViewCell {

    public RawImage rawimg_photo;
    public Text txt_info;
    public Image img_sex;
    public Sprite spr_boy;
    public Sprite spr_girl;

    private User model;

    public void SetModel(User model)
    {
        this.model = model;

        txt_info.text = string.Format("{0}   {1}岁\n<size=18>{2}</size>", model.nickname, model.age, model.school);
        rawimg_photo.texture = model.avatar;
        // Sex 0 picks the girl sprite and any other value the boy sprite. SetNativeSize then fits
        // the icon to it.
        img_sex.overrideSprite = model.sex == 0 ? spr_girl : spr_boy;

        img_sex.SetNativeSize();

        if (!string.IsNullOrEmpty(model.avatarUrl) && model.avatar == null)
        {
            NetworkOperate.instance.LoadPhoto(model, OnLoadPhoto);
        }
    }

    private void OnLoadPhoto(User user, Texture2D texture, bool isError)
    {
        // Caches the texture on the user even on error or after rebinding. The photo shown changes
        // only on success for the bound user.
        user.avatar = texture;

        if (!isError && model.id == user.id)
        {
            rawimg_photo.texture = texture;
        }
    }

}
