/*
 * Shows one side of a PK: avatar, name, answer time, and a win, draw or lose badge. SetModel
 * stores the user and GameUser and labels the local user with the self label instead of a
 * nickname. On an Error result it replaces the time with a wrong-answer text. It starts an avatar
 * download when only a URL is known. Avatar taps return the stored pair through onClickAvatar.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Model;

public class UIPKUser : MonoBehaviour
{
    [SerializeField]
    private Button btn_avatar;

    /// <summary>
    /// Kept so avatar taps report the pair last given to SetModel. gameUser is null when callers
    /// pass none.
    /// </summary>
    public User user;
    public GameUser gameUser;
    public RawImage rawImg_photo;
    public Text txt_time;
    public Text txt_name;

    public Image img_result;

    public Sprite spr_win;
    public Sprite spr_draw;
    public Sprite spr_lose;

    public Action<User, GameUser> onClickAvatar;

    public PKSingleResultStatus status;

    void Start()
    {
        btn_avatar.onClick.AddListener(OnClickAvatar);
    }

    void OnClickAvatar()
    {
        if (onClickAvatar != null)
        {
            onClickAvatar(user, gameUser);
        }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="user"></param>
    /// <param name="gameUser"></param>
    /// <param name="time"></param>
    /// <param name="resultStatus">PK状态</param>
    /// <param name="status">我的PK状态</param>
    public void SetModel(User user, GameUser gameUser, float time, PKResultStatus resultStatus, PKSingleResultStatus status)
    {
        this.status = status;

        this.user = user;
        this.gameUser = gameUser;
        this.rawImg_photo.texture = user.avatar;
        bool isMine = user.id.Equals(GameArchive.GetUserId());
        this.txt_name.text = isMine ? "我" : user.nickname;
        if (img_result != null)
        {
            // The badge shows only for the local user, with a known outcome, on a match that is
            // neither unresolved nor expired. Its sprite is still set when hidden, and a Wait
            // status keeps the old sprite.
            img_result.enabled = isMine && status != PKSingleResultStatus.Wait && resultStatus != PKResultStatus.Default && resultStatus != PKResultStatus.Expired;

            switch (status)
            {
                case PKSingleResultStatus.Win:
                    img_result.overrideSprite = spr_win;
                    break;
                case PKSingleResultStatus.Lose:
                // An Error result uses the lose badge.
                case PKSingleResultStatus.Error:
                    img_result.overrideSprite = spr_lose;
                    break;
                case PKSingleResultStatus.Draw:
                    img_result.overrideSprite = spr_draw;
                    break;
            }
        }

        if (status == PKSingleResultStatus.Error)
        {
            txt_time.text = "回答错误";
        }
        else
        {
            SetTime(time);
        }

        if (!string.IsNullOrEmpty(user.avatarUrl) && user.avatar == null)
        {
            NetworkOperate.instance.LoadPhoto(user, OnLoadPhoto);
        }
    }

    /// <summary>
    /// Formats seconds as minutes'seconds"hundredths, with seconds unpadded. For 83.25:
    /// totalSeconds 83, 1 minute, 23 seconds and 8325 % 100 = 25, giving 1'23"25. Zero or less
    /// shows the waiting text.
    /// </summary>
    private void SetTime(float time)
    {
        if (time > 0)
        {
            int totalSeconds = (int)time;
            int minutes = totalSeconds / 60;
            int seconds = totalSeconds % 60;
            // Hundredths round up: 83.251 becomes 8325.1, ceiled to 8326, giving 26.
            int hundredths = Mathf.CeilToInt(time * 100) % 100;
            txt_time.text = string.Format("{0}'{1}\"{2:00}", minutes, seconds, hundredths);
        }
        else
        {
            txt_time.text = "等待中...";
        }
    }



    void OnLoadPhoto(User user, Texture2D texture, bool isError)
    {
        user.avatar = texture;
        // The texture is cached on the User regardless of errors. It is shown only when there is
        // no error and this widget still holds that user.
        if (!isError && this.user.id == user.id)
        {
            rawImg_photo.texture = texture;
        }
    }
}
