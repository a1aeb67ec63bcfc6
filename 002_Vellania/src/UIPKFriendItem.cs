/*
 * Table cell for a friend who can be challenged. It shows the nickname and avatar, loading the
 * avatar lazily and caching it on the User, and reports photo or launch taps as the cell index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Model;

public class UIPKFriendItem : UITableViewCell
{
    public Button btn_photo;
    public Button btn_launchPK;
    public RawImage rawimg_photo;
    public Text txt_info;
    public Selectable selectable;

    private User user;

    public UnityAction<int> onClickPhoto;
    public UnityAction<int> onClickLaunchPK;

    protected override void Start()
    {
        base.Start();
        btn_photo.onClick.AddListener(OnClickPhoto);
        btn_launchPK.onClick.AddListener(OnClickLaunchPK);
    }

    public void SetModel(User user, GameUser gameUser)
    {
        this.user = user;
        // The cell is selectable only when there are pending challenges. With waitingPKCount 3 the
        // text is the nickname, a newline and the waiting label with a red 3; with 0 it is just
        // the nickname.
        selectable.interactable = gameUser.waitingPKCount > 0;
        txt_info.text = gameUser.waitingPKCount > 0 ? string.Format("{0}\n等待应战：<color=red>{1}</color>", user.nickname, gameUser.waitingPKCount) : user.nickname;
        rawimg_photo.texture = user.avatar;
        if (!string.IsNullOrEmpty(user.avatarUrl) && user.avatar == null)
        {
            NetworkOperate.instance.LoadPhoto(user, OnLoadPhoto);
        }
    }

    void OnLoadPhoto(User user, Texture2D texture, bool isError)
    {
        user.avatar = texture;
        // The texture is shown only if this cell still displays that user when the download
        // finishes.
        if (!isError && this.user.id == user.id)
        {
            rawimg_photo.texture = texture;
        }
    }

    void OnClickPhoto()
    {
        if (onClickPhoto != null)
        {
            onClickPhoto(index);
        }
    }

    void OnClickLaunchPK()
    {
        if (onClickLaunchPK != null)
        {
            onClickLaunchPK(index);
        }
    }
}
