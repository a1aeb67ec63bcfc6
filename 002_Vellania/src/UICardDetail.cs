using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card being played: its picture, its questions' zones as toggles, and the input layer of
/// its type (click, drag or line) on top.
/// </summary>
public class UICardDetail : MonoBehaviour
{
    [NonSerialized]
    public CardDetail card;
    public RawImage img_card;
    public RawImage img_background;
    /// <summary>
    /// Template of the zone toggles.
    /// </summary>
    public UICardRectToggle rectToggle;
    [NonSerialized]
    public UIQuestion currentQuestion;
    public List<UIQuestion> questionList;
    public CardGameState state;
    public UICardTypeClick typeClick;
    public UICardTypeDrag typeDrag;
    public UICardTypeLine typeLine;

    /// <summary>
    /// The input layer of the card's type.
    /// </summary>
    public UICardTypeBase cardType
    {
        get
        {
            switch (card.type)
            {
                case CardType.DragPair:
                    return typeDrag;
                case CardType.Line:
                    return typeLine;
                default:
                    return typeClick;
            }
        }
    }

    void Awake()
    {
        typeClick.card = this;
        typeDrag.card = this;
        typeLine.card = this;
        rectToggle.SetActive(false);
    }

    public void SetCard(CardDetail card)
    {
        this.card = card;
        img_card.texture = card.cardImage;
        img_background.texture = card.cardBackground;
        UICardTypeBase layer = cardType;
        typeClick.gameObject.SetActive(layer == typeClick);
        typeDrag.gameObject.SetActive(layer == typeDrag);
        typeLine.gameObject.SetActive(layer == typeLine);
        for (int i = 0; i < card.questions.Length; i++)
        {
            UIQuestion question = new GameObject("Question" + i).AddComponent<UIQuestion>();
            question.transform.SetParent(transform, false);
            question.Init(card.questions[i], rectToggle, layer.rectTransform);
            questionList.Add(question);
        }
        currentQuestion = questionList[0];
        if (layer == typeDrag)
        {
            typeDrag.Init();
        }
        state = CardGameState.Play;
    }
}
