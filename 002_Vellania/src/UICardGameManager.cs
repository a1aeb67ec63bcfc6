using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card-play scene: plays GameData.loadedCard, checks the answer on submit and reports it
/// (UIPanelWin sends /Card/Answer, UIPanelLose /Card/AnswerFalse), then goes on to the next card of
/// the chapter or back to where the card was chosen.
/// </summary>
public class UICardGameManager : MonoBehaviour
{
    public UICardDetail cardDetail;
    public GuidanceManager guidanceManager;
    public UIPanelWin panel_win;
    public UIPanelLose panel_lose;
    public UIPanelAppeal panel_appeal;
    public UIPanelCardHelp panel_cardHelp;
    public UIPanelCardInfo panel_cardInfo;
    public UIPanelGameFinished panel_gameFinished;
    public UIPanelShare panel_share;
    public Text txt_title;
    public Button btn_back;
    public Button btn_submit;
    public Button btn_restore;
    public Button btn_help;
    public Button btn_info;
    /// <summary>
    /// Shown after a wrong answer: the player thinks the answer was right.
    /// </summary>
    public Button btn_appeal;

    private CardDetail card;
    private float startTime;
    private float useTime;
    private ActionAnswerTip action_answerTip;

    protected void OnDestroy()
    {
        if (action_answerTip != null)
        {
            action_answerTip.RemoveAllAction();
        }
    }

    void Start()
    {
        card = GameData.loadedCard;
        txt_title.text = card.baseInfo.name;
        cardDetail.SetCard(card);
        btn_back.onClick.AddListener(LevelManager.BackToCardList);
        btn_submit.onClick.AddListener(OnClickSubmit);
        btn_restore.onClick.AddListener(OnClickRestore);
        btn_help.onClick.AddListener(OnClickHelp);
        btn_info.onClick.AddListener(OnClickInfo);
        btn_appeal.onClick.AddListener(OnClickAppeal);
        btn_appeal.SetActive(false);

        panel_win.InitButton();
        panel_win.btn_next.onClick.AddListener(OnClickNext);
        panel_win.btn_close.onClick.AddListener(LevelManager.BackToCardList);
        panel_win.btn_replay.onClick.AddListener(OnClickReplay);
        panel_win.onClickShowMutilAnswer = OnClickShowMutilAnswer;
        panel_win.btn_share.onClick.AddListener(OnClickShare);
        // A card of the partner's New Year event offers the way back to it.
        if (GameData.currentIsland == IslandType.NewYear)
        {
            panel_win.ShowBackAiShangXue(true);
            panel_lose.ShowBackAiShangXue(true);
        }
        panel_win.btn_backAiShangXue.onClick.AddListener(LevelManager.BackToNewYearEvent);
        panel_lose.btn_backAiShangXue.onClick.AddListener(LevelManager.BackToNewYearEvent);
        panel_win.gameObject.SetActive(false);
        panel_lose.btn_close.onClick.AddListener(LevelManager.BackToCardList);
        panel_lose.btn_showError.onClick.AddListener(OnClickShowError);
        panel_lose.gameObject.SetActive(false);
        panel_appeal.onBack = LevelManager.BackToCardList;
        panel_appeal.onNext = OnClickNext;
        panel_appeal.SetActive(false);
        panel_cardHelp.gameObject.SetActive(false);
        panel_cardInfo.SetActive(false);
        panel_gameFinished.btn_go.onClick.AddListener(LevelManager.BackToNewYearEvent);
        panel_gameFinished.btn_share.onClick.AddListener(OnClickShare);
        panel_gameFinished.gameObject.SetActive(false);

        // The guidance knows the click, drag and line cards only (a one-key card has none).
        if (guidanceManager.IsUseGuidance() && card.type != CardType.OneKey && GameArchive.IsUseGuidance(card.type))
        {
            guidanceManager.Init();
            guidanceManager.UseGuidance();
        }
        startTime = Time.time;
    }

    private void OnClickSubmit()
    {
        if (cardDetail.state != CardGameState.Play)
        {
            return;
        }
        AnswerResultType result = card.CheckAnswer();
        if (result == AnswerResultType.NotAnswer)
        {
            PublicUIManager.instance.ShowAlert(string.Empty, "还没有作答哦！", true, false, null, null, "确定", "取消");
            return;
        }
        cardDetail.state = CardGameState.Over;
        useTime = Time.time - startTime;
        int pkId = GameData.currentIsland == IslandType.APK && GameData.currentPKInfo != null ? GameData.currentPKInfo.id : 0;
        string homeworkId = GameData.currentIsland == IslandType.HOMEWORK && GameData.currentHomeWork != null ? GameData.currentHomeWork.id : null;
        if (result == AnswerResultType.Right)
        {
            panel_win.SubmitResult(card.baseInfo.number, card.baseInfo.id, useTime, IsMutilAnswer(), pkId, homeworkId);
        }
        else
        {
            panel_lose.Show();
            panel_lose.SubmitResult(card.baseInfo.number, card.baseInfo.id, useTime, pkId, homeworkId);
        }
    }

    /// <summary>
    /// The card shows its other right answers when it allows it and a subject has several.
    /// </summary>
    private bool IsMutilAnswer()
    {
        if (!card.isShowAllAnswer)
        {
            return false;
        }
        foreach (Question question in card.questions)
        {
            foreach (SubjectItem subject in question.subjectItems)
            {
                if (subject.answers.Length > 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shares the card won, with its time and stars.
    /// </summary>
    private void OnClickShare()
    {
        panel_share.SetShareAnswerMessage(string.Format("我在爱魔数内闯过了“{0}”，快来挑战吧！", card.baseInfo.name), card.baseInfo.id, useTime, panel_win.scoreData.rate);
        panel_share.Show();
    }

    private void OnClickShowMutilAnswer()
    {
        cardDetail.cardType.ShowRightAnswer(1);
    }

    /// <summary>
    /// The hint's price in crystals is asked first; agreeing shows the right answer.
    /// </summary>
    private void OnClickHelp()
    {
        if (cardDetail.state != CardGameState.Play)
        {
            return;
        }
        if (action_answerTip == null)
        {
            action_answerTip = new ActionAnswerTip();
            action_answerTip.onError = PublicUIManager.instance.OnActionError;
            action_answerTip.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_answerTip.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_answerTip.onReceive = OnAnswerTip;
        }
        action_answerTip.Run();
    }

    private void OnAnswerTip(int crystalNum)
    {
        panel_cardHelp.SetInfo(crystalNum, () => cardDetail.cardType.ShowRightAnswer(0));
        panel_cardHelp.Show();
    }

    private void OnClickInfo()
    {
        panel_cardInfo.SetInfo(card.baseInfo);
    }

    /// <summary>
    /// The appeal carries the player's answer: "subject:answer,answer" for each subject, joined by
    /// ";".
    /// </summary>
    private void OnClickAppeal()
    {
        string questions = string.Join(";", card.questions.SelectMany(x => x.subjectItems)
            .Select(x => x.zone.id + ":" + (x.myAnswer == null ? string.Empty : string.Join(",", x.myAnswer.Select(id => id.ToString()).ToArray()))).ToArray());
        panel_appeal.Show(card.baseInfo.id, questions);
    }

    private void OnClickRestore()
    {
        if (cardDetail.state == CardGameState.Play)
        {
            cardDetail.cardType.Restore();
        }
    }

    /// <summary>
    /// Back to the card with the wrong answers marked; it can be answered again.
    /// </summary>
    private void OnClickShowError()
    {
        panel_lose.Close();
        btn_appeal.SetActive(!card.baseInfo.isAppeal);
        cardDetail.cardType.ShowErrorAnswer();
        cardDetail.state = CardGameState.Play;
        startTime = Time.time;
    }

    private void OnClickReplay()
    {
        LevelManager.GotoLoading(card.baseInfo);
    }

    /// <summary>
    /// The chapter's next card, or back to the chapter's cards after its last one (the New Year
    /// event's last card ends the event).
    /// </summary>
    private void OnClickNext()
    {
        CardBaseInfo next = GameData.GetNextCard();
        if (next != null)
        {
            LevelManager.GotoLoading(next);
        }
        else if (GameData.currentIsland == IslandType.NewYear)
        {
            panel_win.Close();
            panel_gameFinished.Show();
        }
        else
        {
            LevelManager.BackToCardList();
        }
    }
}
