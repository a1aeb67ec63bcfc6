/*
 * Shows the local player's result for one PK match. The one-argument SetResult picks the player's
 * own answer record, turns its positive reward amounts into a prize list and hands off to the
 * three-argument overload. That overload stores the data, fills both player cards and picks win,
 * lose, draw or wait from the result status and the player's role. Every state calls the same
 * helpers in the same order: background, title, wait message, prizes, share button, then
 * SizeThatFits, then a sound. SizeThatFits must come after the others because it lays out the
 * board from the active flags they set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelPKResult : UIPanel {

    public GameObject panel_win;
    public Image img_title_bg;
    public Sprite spr_win_title_bg;
    public Sprite spr_lose_title_bg;
    public AudioClip audio_win;
    public AudioClip audio_lose;

    public RectTransform rect_board;
    public Image img_title;
    public Sprite spr_win;
    public Sprite spr_lose;
    public Sprite spr_wait;
    public Sprite spr_draw;

    public GameObject go_message;
    public RectTransform rect_user;
    public UIPKUser user_sponsor;
    public UIPKUser user_invitee;

    public UIPanel panel_prize;
    public UIPKPrizeItem prize_point;
    public UIPKPrizeItem prize_health;
    public UIPKPrizeItem prize_animal;
    public Image img_prize_title;
    public Sprite spr_prize_win;
    public Sprite spr_preze_lose;

    public Texture2D tex_shareImage;

    /// <summary>
    /// Only the share button gets a listener here, in Start; btn_back is only re-enabled by
    /// SetResult.
    /// </summary>
    public Button btn_share;
    public Button btn_back;

    public System.Action<Model.PKInfo> onClickShare;

    public Model.PKInfo pkInfo;
    /// <summary>
    /// Prizes and score kept from the last SetResult so the state methods can pass them to
    /// ShowPrize.
    /// </summary>
    Model.PKPrizeItem[] pkWinerPrizeList;
    Model.ScoreData scoreData;

    protected override void Start() {
        base.Start();

        btn_share.onClick.AddListener(OnClickShare);
    }

    public void SetResult(Model.PKInfo info) {
        // The invitee record is used only when the invitee's id matches the local user; in every
        // other case, including a player who is neither side, the sponsor record is used.
        var record = info.inviteeUser.id.Equals(GameArchive.GetUserId()) ? info.inviteeAnswerRecord : info.sponsorAnswerRecord;
        scoreData.animalNum = record.animal;
        scoreData.point = record.point;
        scoreData.rate = record.rate;

        // Prizes are added in Point, Animal, Health order, and zero or negative amounts are left
        // out, so a record with no rewards gives an empty array and a win or draw then shows no
        // prize panel.
        var prizeList = new System.Collections.Generic.List<Model.PKPrizeItem>(3);
        if(record.pkPoint > 0) prizeList.Add(new Model.PKPrizeItem(Model.LotteryType.Point, record.pkPoint));
        if(record.pkAnimal > 0) prizeList.Add(new Model.PKPrizeItem(Model.LotteryType.Animal, record.pkAnimal));
        if(record.pkHealth > 0) prizeList.Add(new Model.PKPrizeItem(Model.LotteryType.Health, record.pkHealth));

        SetResult(scoreData, info, prizeList.ToArray());
    }

    public void SetResult(Model.ScoreData scoreData, Model.PKInfo info, Model.PKPrizeItem[] pkWinerPrizeList) {
        btn_back.interactable = true;

        pkInfo = info;
        this.pkWinerPrizeList = pkWinerPrizeList;
        this.scoreData = scoreData;

        // Both cards get each side's answer time, the overall result and that side's own result
        // status.
        user_sponsor.SetModel(info.sponsorUser, null, info.sponsorAnswerRecord.useTime, pkInfo.resultStatus, pkInfo.GetSponsorResultStatus());
        user_invitee.SetModel(info.inviteeUser, null, info.inviteeAnswerRecord.useTime, pkInfo.resultStatus, pkInfo.GetInviteeResultStatus());

        var type = info.GetPKType(GameArchive.GetUserId()); // 获取原本为发起者还是应答者

        switch(info.resultStatus) {
            case Model.PKResultStatus.Expired:
                // 过期，失败
                SetLose();
                break;

            case Model.PKResultStatus.SponsorWin:
                // 发起者赢了
                if(type == Model.PKType.Sponsor) {
                    SetWin();
                } else {
                    SetLose();
                }
                break;

            case Model.PKResultStatus.InviteeWin:
                // 应答者赢了
                if(type == Model.PKType.Invitee) {
                    SetWin();
                } else {
                    SetLose();
                }
                break;

            // Both draw statuses show the same draw screen with the winner's prize list.
            case Model.PKResultStatus.DrawWin:
            case Model.PKResultStatus.DrawLose:
                SetDraw();
                break;

            // Any status not listed above counts as not yet settled and shows the waiting screen.
            default:
                // 还没有结算，等待中
                SetWait();
                break;
        }
    }

    /// <summary>
    /// 设置为胜利状态
    /// </summary>
    void SetWin() {
        ShowWinBackground(true, true);
        ShowTitle(spr_win);
        ShowWaitMessage(false);
        ShowPrize(scoreData, pkWinerPrizeList);
        ShowShareButton(false);
        SizeThatFits();
        AudioManager.PlaySound(audio_win, 1f, 1f);
    }

    /// <summary>
    /// 设置为失败状态
    /// </summary>
    void SetLose() {
        ShowWinBackground(false, false);
        ShowTitle(spr_lose);
        ShowWaitMessage(false);
        // A null prize list makes ShowPrize hide the prize panel, so a loss shows no score totals.
        ShowPrize(scoreData, null);
        ShowShareButton(false);
        SizeThatFits();
        AudioManager.PlaySound(audio_lose, 1f, 1f);
    }

    /// <summary>
    /// 设置为平局
    /// </summary>
    void SetDraw() {
        ShowWinBackground(true, true);
        ShowTitle(spr_draw);
        ShowWaitMessage(false);
        ShowPrize(scoreData, pkWinerPrizeList);
        ShowShareButton(false);
        SizeThatFits();
        AudioManager.PlaySound(audio_win, 1f, 1f);
    }

    /// <summary>
    /// 设置为等待中状态
    /// </summary>
    void SetWait() {
        ShowWinBackground(true, false);
        ShowTitle(spr_wait);
        ShowWaitMessage(true);
        // A one-element array passes ShowPrize's non-empty check, unlike the null that SetLose
        // passes.
        ShowPrize(scoreData, new Model.PKPrizeItem[1]);
        ShowShareButton(true);
        SizeThatFits();
        AudioManager.PlaySound(audio_win, 1f, 1f);
    }

    void ShowWinBackground(bool isWin, bool isShowWinBackground) {
        // The win panel appears only when both flags are true, so SetWait (true, false) gets the
        // win-style title and prize sprites without the win panel.
        panel_win.SetActive(isWin && isShowWinBackground);
        img_title_bg.overrideSprite = isWin ? spr_win_title_bg : spr_lose_title_bg;
        img_prize_title.overrideSprite = isWin ? spr_prize_win : spr_preze_lose;
    }

    void ShowTitle(Sprite sprite) {
        img_title.overrideSprite = sprite;
        // Resizes the image to the new sprite's native size, since the title sprites can differ in
        // size.
        img_title.SetNativeSize();
    }

    void ShowWaitMessage(bool active) {
        go_message.SetActive(active);

        if(active == true) {
            rect_user.anchoredPosition = new Vector2(0f, -330);
        } else {
            rect_user.anchoredPosition = new Vector2(0f, -230);
        }
    }

    void ShowPrize(Model.ScoreData data, Model.PKPrizeItem[] prizes) {
        // Null or empty prizes hide the panel and skip the totals.
        var isShow = prizes != null && prizes.Length > 0;
        panel_prize.SetActive(isShow);

        if(isShow == true) {
            // Points and animals start from the player's own score and health starts at 0. Each
            // prize then adds to the total of its type, and other types are ignored. For example,
            // point 30 plus a Point prize of 10 shows 40.
            int point = data.point;
            int health = 0;
            int animal = data.animalNum;

            for(int i = 0; i < prizes.Length; i++) {
                switch(prizes[i].type) {
                    case Model.LotteryType.Animal:
                        animal += prizes[i].prizeNum;
                        break;

                    case Model.LotteryType.Health:
                        health += prizes[i].prizeNum;
                        break;

                    case Model.LotteryType.Point:
                        point += prizes[i].prizeNum;
                        break;
                }
            }

            prize_point.Show(point, null);
            prize_health.Show(health, null);
            prize_animal.Show(animal, null);

            // The panel is hidden again when every total is zero or less, and SizeThatFits reads
            // that flag to leave out the prize block.
            if(point <= 0 && health <= 0 && animal <= 0) {
                panel_prize.SetActive(false);
            }
        }
    }

    void ShowShareButton(bool isShow) {
        var trans = btn_back.transform as RectTransform;
        var transShare = btn_share.transform as RectTransform;
        btn_share.gameObject.SetActive(isShow);

        // With sharing shown, back moves to x = 140 and share to x = -140; without it, back is
        // centered and the hidden share button keeps its old position.
        if(isShow) {
            trans.anchoredPosition = new Vector2(140, 0);
            transShare.anchoredPosition = new Vector2(-140, 0);
        } else {
            trans.anchoredPosition = Vector2.zero;
        }
    }

    void SizeThatFits() {
        // Builds the layout downward from -190. With no message and with a prize panel, the user
        // block goes to -190, the prize panel to -380, and height ends at -600, giving a 512 x 700
        // board. With the message and no prizes, the user block goes to -245, height ends at -435,
        // and the board is 535 tall.
        float height = -190;

        if(go_message.activeSelf) height -= 55;
        rect_user.anchoredPosition = new Vector2(0f, height);

        height -= 190;
        if(panel_prize.activeSelf) {
            panel_prize.rectTransform.anchoredPosition = new Vector2(0f, height);
            height -= 220f;
        }

        rect_board.sizeDelta = new Vector2(512f, 100f - height);
    }

    void OnClickShare() {
        if(onClickShare != null) {
            // Passes the pkInfo stored by the last SetResult.
            onClickShare(pkInfo);
        }
    }
}
