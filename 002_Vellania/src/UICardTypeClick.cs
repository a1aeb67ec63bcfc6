using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click pairs (and one-key cards): a tap on an answer zone pairs it with the current question's
/// current subject and shows its frame; a second tap on it takes it back.
/// </summary>
public class UICardTypeClick : UICardTypeBase
{
    public Canvas canvas;

    /// <summary>
    /// Pressing an answer zone lights it; the tap counts when it is let go on the same zone.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out beginPoint);
        beginZone = CheckInCardRect(card.currentQuestion.answerItems, beginPoint) ? currentRectToggle : null;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play || beginZone == null)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out endPoint);
        beginZone.toggle.isOn = false;
        if (beginZone.rect.Contains(endPoint))
        {
            UICardRectToggle subject = card.currentQuestion.currentSubject;
            List<int> picks = GetSubjectItem(subject).myAnswer;
            if (picks != null && picks.Contains(beginZone.interactionZone.id))
            {
                RemovePick(subject, beginZone);
            }
            else
            {
                AddPick(subject, beginZone);
            }
        }
        beginZone = null;
    }

    private void AddPick(UICardRectToggle subject, UICardRectToggle answer)
    {
        answer.image.enabled = true;
        answer.image.color = card.card.color.answerItemFrame;
        AddAnswer(subject, answer);
    }

    private void RemovePick(UICardRectToggle subject, UICardRectToggle answer)
    {
        answer.image.enabled = false;
        RemoveAnswer(subject, answer);
    }

    /// <summary>
    /// Takes back every pick of the question's subjects.
    /// </summary>
    private void RemovePicks(UIQuestion question)
    {
        for (int i = 0; i < question.subjectItems.Count; i++)
        {
            List<int> picks = question.model.subjectItems[i].myAnswer;
            if (picks != null)
            {
                foreach (int id in picks.ToArray())
                {
                    RemovePick(question.subjectItems[i], GetUICardRectToggle(question.answerItems, id));
                }
            }
        }
    }

    /// <summary>
    /// Frames the wrong picks found by the last check in the error colour.
    /// </summary>
    public override void ShowErrorAnswer()
    {
        SetErrorColor(card.card.color.errorAnswer);
    }

    public override void CloseErrorAnswer()
    {
        SetErrorColor(card.card.color.answerItemFrame);
    }

    private void SetErrorColor(Color color)
    {
        foreach (UIQuestion question in card.questionList)
        {
            foreach (SubjectItem subject in question.model.subjectItems)
            {
                foreach (int id in subject.errorAnswer)
                {
                    GetUICardRectToggle(question.answerItems, id).image.color = color;
                }
            }
        }
    }

    /// <summary>
    /// The picks of the current question give way to the index-th right answer of each subject.
    /// </summary>
    public override void ShowRightAnswer(int index)
    {
        UIQuestion question = card.currentQuestion;
        RemovePicks(question);
        for (int i = 0; i < question.subjectItems.Count; i++)
        {
            foreach (int id in question.model.subjectItems[i].answers[index].answer)
            {
                UICardRectToggle answer = GetUICardRectToggle(question.answerItems, id);
                if (answer != null)
                {
                    AddPick(question.subjectItems[i], answer);
                }
            }
        }
    }

    public override void Restore()
    {
        card.questionList.ForEach(RemovePicks);
    }
}
