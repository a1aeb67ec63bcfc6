using System;
using UnityEngine;
using UnityEngine.UI;
using Model;

/// <summary>
/// A card tile of a chapter's card list. A card opens once it is passed (it has a record), and
/// every card of the learn island is open; UICardListManager unlocks the next card to play.
/// </summary>
public class UIRecCard : MonoBehaviour
{
    public Button btn_card;
    public Text txt_number;
    public Text txt_name;
    public GameObject go_lock;
    public GameObject go_passed;
    public Action<CardBaseInfo> onClickCard;

    public CardBaseInfo baseCard { get; private set; }

    void Start()
    {
        btn_card.onClick.AddListener(OnClickCard);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetModel(Island island, CardBaseInfo card)
    {
        baseCard = card;
        txt_number.text = card.number.ToString();
        txt_name.text = card.name;
        go_passed.SetActive(card.recordId > 0);
        SetUnlock(island.id == IslandType.Learn || card.recordId > 0);
    }

    public void SetUnlock(bool unlock)
    {
        btn_card.interactable = unlock;
        go_lock.SetActive(!unlock);
    }

    void OnClickCard()
    {
        if (onClickCard != null)
        {
            onClickCard(baseCard);
        }
    }
}
