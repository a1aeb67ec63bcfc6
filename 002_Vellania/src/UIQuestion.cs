using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One question of the card: its subject and answer zones as toggles on the card, each group in
/// its toggle group.
/// </summary>
public class UIQuestion : MonoBehaviour
{
    public Question model;
    public List<UICardRectToggle> subjectItems;
    public List<UICardRectToggle> answerItems;
    /// <summary>
    /// The subject being answered (the first one; path answers are recorded under it).
    /// </summary>
    public UICardRectToggle currentSubject;
    public ToggleGroup subjectToggleGroup;
    public ToggleGroup answerToggleGroup;

    /// <summary>
    /// Lays a toggle copied from the template on each zone of the question, under parent (the
    /// card's input layer).
    /// </summary>
    public void Init(Question model, UICardRectToggle template, RectTransform parent)
    {
        this.model = model;
        subjectToggleGroup.allowSwitchOff = true;
        answerToggleGroup.allowSwitchOff = true;
        for (int i = 0; i < model.subjectItems.Length; i++)
        {
            subjectItems.Add(AddToggle(model.subjectItems[i].zone, i, template, parent, subjectToggleGroup));
        }
        for (int i = 0; i < model.answerItems.Length; i++)
        {
            answerItems.Add(AddToggle(model.answerItems[i], i, template, parent, answerToggleGroup));
        }
        currentSubject = subjectItems.Count > 0 ? subjectItems[0] : null;
    }

    private UICardRectToggle AddToggle(InteractionZone zone, int index, UICardRectToggle template, RectTransform parent, ToggleGroup group)
    {
        UICardRectToggle toggle = Instantiate(template);
        toggle.rectTransform.SetParent(parent, false);
        toggle.SetZone(zone, index);
        toggle.toggle.group = group;
        toggle.SetActive(true);
        return toggle;
    }

    /// <summary>
    /// Forgets the answers recorded for this question.
    /// </summary>
    public void ClearAnswer()
    {
        for (int i = 0; i < model.subjectItems.Length; i++)
        {
            if (model.subjectItems[i].myAnswer != null)
            {
                model.subjectItems[i].myAnswer.Clear();
            }
        }
    }

    /// <summary>
    /// The answer zones of the current subject's first right answer, in order.
    /// </summary>
    public List<UICardRectToggle> GetCurrentSubjectUIRightAnswer()
    {
        List<UICardRectToggle> list = new List<UICardRectToggle>();
        SubjectItem subject = model.subjectItems[subjectItems.IndexOf(currentSubject)];
        foreach (int id in subject.answers[0].answer)
        {
            UICardRectToggle answer = answerItems.Find(x => x.interactionZone.id == id);
            if (answer != null)
            {
                list.Add(answer);
            }
        }
        return list;
    }

    /// <summary>
    /// Frames the subjects answered wrong in the error colour.
    /// </summary>
    public void ShowErrorAnswer()
    {
        for (int i = 0; i < subjectItems.Count; i++)
        {
            if (model.subjectItems[i].errorAnswer.Count > 0)
            {
                subjectItems[i].image.enabled = true;
                subjectItems[i].image.color = GetComponentInParent<UICardDetail>().card.color.errorAnswer;
            }
        }
    }

    public void CloseErrorAnswer()
    {
        for (int i = 0; i < subjectItems.Count; i++)
        {
            subjectItems[i].image.enabled = false;
        }
    }
}
