using UnityEngine;

public static partial class SceneTable
{
    static void PlayerInfo()
    {
        // The profile scene: the player's card (shown, or edited in its place) and the account
        // linking page; the manager shows the one its intent asks for.
        UIPlayerInfoManager info = Root<UIPlayerInfoManager>("PlayerInfo");
        info.panel_show.transform.SetParent(info.panel_playerInfo.transform, false);
        info.panel_edit.transform.SetParent(info.panel_playerInfo.transform, false);

        UIPanelPlayerInfo show = info.panel_show;
        show.btn_back.text = "返回";
        show.btn_edit.text = "编辑";

        // Editing: the photo plugin answers the object by its name.
        UIPanelEditPlayerInfo edit = info.panel_edit;
        edit.takePhotoManager.gameObject.name = com.unity3d.player.UnityPlayerActivity.CallbackObject;
        edit.takePhotoManager.btn_openPhoto.text = "相册";
        edit.takePhotoManager.btn_openCamera.text = "拍照";
        edit.btn_save.text = "保存";
        edit.btn_close.text = "关闭";

        info.panel_bind.btn_back.text = "返回";
    }
}
