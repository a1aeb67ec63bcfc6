using System;
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Loading scene: loads the card chosen by LevelManager.GotoLoading (or GameData.loadedCard),
/// its detail, picture, background and voice, then opens the card-play scene.
/// </summary>
public class UICardLoadManager : MonoBehaviour
{
    public Text txt_loading;

    /// <summary>
    /// Whether the card to load is already known (a subclass finds it first).
    /// </summary>
    protected bool isLoadCard;

    private ActionCheckCardStatus action_checkCardStatus;
    private ActionCardDetail action_cardDetail;
    private Action<string, string> onActionCheckCardStatusError;
    /// <summary>
    /// Picture, background and voice still loading.
    /// </summary>
    private int loading;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (LevelManager.card != null)
        {
            GameData.loadedCard = new CardDetail { baseInfo = LevelManager.card };
            LevelManager.card = null;
        }
        txt_loading.text = "加载中...";
        RequestCardDetail();
    }

    public void SetOnActionCheckCardStatusError(Action<string, string> onError)
    {
        onActionCheckCardStatusError = onError;
    }

    /// <summary>
    /// Checks the player may play the card (HP, crystals), then loads it.
    /// </summary>
    protected void RequestActionCheckCardStatus(CardBaseInfo card)
    {
        if (action_checkCardStatus == null)
        {
            action_checkCardStatus = new ActionCheckCardStatus();
            action_checkCardStatus.onError = onActionCheckCardStatusError ?? PublicUIManager.instance.OnActionError;
            action_checkCardStatus.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_checkCardStatus.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_checkCardStatus.onReceive = OnCheckCardStatus;
        }
        action_checkCardStatus.SetParameter(card.id);
        action_checkCardStatus.Run();
    }

    private void OnCheckCardStatus(int hp, int crystalNum, int crystalPrice, int hpPrice)
    {
        GameArchive.GetGameUser().HP = hp;
        GameArchive.GetGameUser().crystal = crystalNum;
        GameArchive.SaveGameUser(null);
        GameData.loadedCard.baseInfo.price = crystalPrice;
        RequestCardDetail();
    }

    private void RequestCardDetail()
    {
        if (action_cardDetail == null)
        {
            action_cardDetail = new ActionCardDetail();
            action_cardDetail.onError = OnActionError;
            action_cardDetail.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_cardDetail.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_cardDetail.onReceive = OnCardDetail;
        }
        action_cardDetail.SetParameter(GameData.loadedCard.baseInfo.id);
        action_cardDetail.Run();
    }

    /// <summary>
    /// The detail keeps what the card list knew of the card (its number in the chapter).
    /// </summary>
    private void OnCardDetail(CardDetail card)
    {
        card.baseInfo.number = GameData.loadedCard.baseInfo.number;
        if (card.baseInfo.charterId == 0)
        {
            card.baseInfo.charterId = GameData.loadedCard.baseInfo.charterId;
        }
        GameData.loadedCard = card;
        loading = 3;
        NetworkOperate.instance.LoadCardImage(card, OnLoadImage);
        NetworkOperate.instance.LoadCardBackground(card, OnLoadBackground);
        NetworkOperate.instance.LoadCardAudio(card, OnLoadAudio);
    }

    private void OnLoadImage(CardDetail card, Texture2D texture, bool isError)
    {
        if (isError)
        {
            OnActionError(string.Empty, "题卡加载失败，请检查网络");
            return;
        }
        card.cardImage = texture;
        OnLoaded();
    }

    /// <summary>
    /// A card plays without its background.
    /// </summary>
    private void OnLoadBackground(CardDetail card, Texture2D texture, bool isError)
    {
        card.cardBackground = texture;
        OnLoaded();
    }

    /// <summary>
    /// A card plays without its voice.
    /// </summary>
    private void OnLoadAudio(CardDetail card, AudioClip clip, bool isError)
    {
        card.cardInfoAudio = clip;
        OnLoaded();
    }

    private void OnLoaded()
    {
        loading--;
        if (loading == 0)
        {
            LevelManager.GotoCardGame();
        }
    }

    private void OnActionError(string title, string msg)
    {
        PublicUIManager.instance.ShowAlert(title, msg, true, true, Start, GoBack, "重新加载", "返回");
    }

    /// <summary>
    /// Back to the chapter's cards.
    /// </summary>
    protected virtual void GoBack()
    {
        LevelManager.BackToCardList();
    }

    protected virtual void OnDestroy()
    {
        if (action_checkCardStatus != null)
        {
            action_checkCardStatus.RemoveAllAction();
        }
        if (action_cardDetail != null)
        {
            action_cardDetail.RemoveAllAction();
        }
    }
}
