/*
 * Runs a drag-and-drop matching card. Answer pieces are cut out of the card image and dragged onto
 * the subject zones of the current question. Each placed pairing is kept as an AnswerItem in
 * useAnswer. Pointer down decides whether a placed pair is being moved (Reverse) or a fresh answer
 * is being taken (Add). Drag moves the piece and tracks the subject under it, and pointer up
 * applies the answer-type rules to place, move or discard the pair. In the Many and
 * MultiselectManyToMany types each placement uses a copy of the answer toggle, other types move
 * the original toggle itself, and freed pairs wait in answerPool for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICardTypeDrag : UICardTypeBase
{
    /// <summary>
    /// The pair in play for the current gesture: set in OnPointerDown, either from the pool or by
    /// the hit test in CheckInAnswerItem, and cleared in OnPointerUp once an Add or a move to
    /// another subject is settled.
    /// </summary>
    private AnswerItem answerItem;

    /// <summary>
    /// Its worldCamera is passed to every screen-to-local conversion, so pointer positions land in
    /// this card's rectTransform space.
    /// </summary>
    [SerializeField]
    public Canvas canvas;

    /// <summary>
    /// Maps an answer zone id to the sprite cut for it in Init; an id met again, even in another
    /// question, reuses the first sprite.
    /// </summary>
    public Dictionary<int, Sprite> spriteDict = new Dictionary<int, Sprite>();

    /// <summary>
    /// One placed pairing: the subject toggle an answer sits on and the answer toggle, original or
    /// copy, that sits there.
    /// </summary>
    private class AnswerItem
    {
        public UICardRectToggle subject;
        public UICardRectToggle answer;
    }

    /// <summary>
    /// useAnswer holds every pair currently on a subject, answerPool holds freed pairs for reuse,
    /// and errorAnswer holds the pairs ShowErrorAnswer highlighted so CloseErrorAnswer can reset
    /// them.
    /// </summary>
    private List<AnswerItem> useAnswer = new List<AnswerItem>();
    private Queue<AnswerItem> answerPool = new Queue<AnswerItem>();
    private List<AnswerItem> errorAnswer = new List<AnswerItem>();

    public void Init()
    {
        // The sprites are cut from this copy, so blanking areas of cardImage further down never
        // changes the pieces already created; the card shows cardImage, holes and all.
        Texture2D texture = new Texture2D(card.card.cardImage.width, card.card.cardImage.height);
        texture.SetPixels(card.card.cardImage.GetPixels());
        texture.Apply();
        GetComponent<RawImage>().texture = card.card.cardImage;
        // For each question, cut one sprite per new answer zone id and clear that area of the card
        // image. Then every answer toggle whose zone has a sprite gets that piece at native size.
        for (int j = 0; j < card.questionList.Count; j++)
        {
            UIQuestion question = card.questionList[j];
            InteractionZone[] attracts = question.model.answerItems;
            for (int i = 0; i < attracts.Length; i++)
            {
                if (!spriteDict.ContainsKey(attracts[i].id))
                {
                    Rect rect = attracts[i].attract.rect;
                    Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100);
                    spriteDict.Add(attracts[i].id, sprite);
                    int x = (int)rect.x;
                    int y = (int)rect.y;
                    int width = (int)rect.width;
                    int height = (int)rect.height;
                    // new Color[width * height] holds default colors, which are fully transparent,
                    // so the cut area becomes a hole. The rect is truncated to ints, so an x of
                    // 10.7 becomes 10.
                    card.card.cardImage.SetPixels(x, y, width, height, new Color[width * height]);
                }
            }

            List<UICardRectToggle> answerItems = question.answerItems;
            for (int i = 0; i < answerItems.Count; i++)
            {
                if (spriteDict.ContainsKey(answerItems[i].interactionZone.id))
                {
                    answerItems[i].SetPointActive(true);
                    answerItems[i].pointImage.sprite = spriteDict[answerItems[i].interactionZone.id];
                    answerItems[i].pointImage.SetNativeSize();
                }
            }
        }
        // Apply uploads all the SetPixels changes at once; until it runs the blanked areas do not
        // show.
        card.card.cardImage.Apply();
    }

    /// <summary>
    /// Takes a pair from the pool, showing again the answer toggle that AddToAnswerPool may have
    /// hidden, or makes an empty one; the caller must fill in answer and subject.
    /// </summary>
    private AnswerItem GetAnswerItem()
    {
        AnswerItem answerItem;
        if (answerPool.Count > 0)
        {
            answerItem = answerPool.Dequeue();
            if (answerItem.answer != null)
            {
                answerItem.answer.SetActive(true);
            }
        }
        else
        {
            answerItem = new AnswerItem();
        }
        return answerItem;
    }

    /// <summary>
    /// Points a pair's answer copy at the source toggle. The first use clones the source, and later
    /// uses retarget the existing clone, which may have been made from a different answer, by
    /// swapping in the sprite cut for the new zone id. The source is unchecked because the copy,
    /// not the source, is what gets dragged.
    /// </summary>
    private void GetAnswerItem(ref AnswerItem item, UICardRectToggle answer)
    {
        if (item.answer == null)
        {
            item.answer = UnityEngine.Object.Instantiate<UICardRectToggle>(answer);
            // worldPositionStays false keeps the clone's local layout values, so it sits in the
            // same space as the source.
            item.answer.rectTransform.SetParent(answer.rectTransform.parent, false);
        }
        else
        {
            item.answer.pointImage.overrideSprite = spriteDict[answer.interactionZone.id];
        }
        answer.toggle.isOn = false;
        item.answer.index = answer.index;
        item.answer.interactionZone = answer.interactionZone;
        // The frame rect sets the toggle size and the attract rect sets the piece size, so a
        // reused clone drops any size it carried before.
        item.answer.rectTransform.sizeDelta = answer.interactionZone.frame.rect.size;
        item.answer.pointImage.rectTransform.sizeDelta = answer.interactionZone.attract.rect.size;
    }

    /// <summary>
    /// A placed pair under the pointer wins over an unplaced answer, so pressing a placed piece
    /// moves it (Reverse) instead of taking a new one.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, eventData.position, this.canvas.worldCamera, out this.beginPoint);
        if (CheckInAnswerItem(useAnswer, beginPoint))
        {
            operationType = OperationType.Reverse;
            // SetAsLastSibling moves the piece to the end of its parent's children, so UGUI draws
            // it above its siblings while it is dragged.
            answerItem.answer.rectTransform.SetAsLastSibling();
            beginZone = answerItem.answer;
            answerItem.answer.toggle.isOn = true;
        }
        else if (CheckInCardRect(card.currentQuestion.answerItems, beginPoint))
        {
            // The code reads currentRectToggle as the answer hit by CheckInCardRect; copying types
            // hand it to the clone overload, other types use it directly.
            operationType = OperationType.Add;
            answerItem = GetAnswerItem();
            if (card.card.answerType == AnswerType.Many
                || card.card.answerType == AnswerType.MultiselectManyToMany)
            {
                GetAnswerItem(ref answerItem, currentRectToggle);
            }
            else
            {
                answerItem.answer = currentRectToggle;
            }
            answerItem.answer.rectTransform.SetAsLastSibling();
            beginZone = answerItem.answer;
            answerItem.answer.toggle.isOn = true;
        }
        else
        {
            // None makes the drag and pointer-up handlers return at once for the rest of this
            // gesture.
            operationType = OperationType.None;
        }
    }
    /// <summary>
    /// Snaps the dragged piece to the pointer at drag start, so it does not jump on the first
    /// OnDrag.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play || operationType == OperationType.None)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, eventData.position, this.canvas.worldCamera, out this.endPoint);
        if (beginZone != null)
        {
            beginZone.anchoredPosition = endPoint;
        }
    }
    public override void OnDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play || operationType == OperationType.None)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, eventData.position, this.canvas.worldCamera, out this.endPoint);
        bool inSubject = false;
        // Cleared before the subject test, so a subject left over from an earlier event is not
        // read as the one under the piece.
        currentRectToggle = null;
        if (beginZone != null)
        {
            beginZone.anchoredPosition = endPoint;
            // The test uses the dragged piece's own rect, not the pointer point.
            inSubject = this.CheckInCardRectMaxArea(card.currentQuestion.subjectItems, beginZone.rect);
            if (inSubject)
                prevRectToggle = currentRectToggle;

            // Once the piece is over no subject, both the found and the last remembered subject
            // are unchecked and forgotten, so the highlight follows the piece.
            if (!inSubject && currentRectToggle != null)
            {
                currentRectToggle.toggle.isOn = false;
                currentRectToggle = null;
            }
            if (!inSubject && prevRectToggle != null)
            {
                prevRectToggle.toggle.isOn = false;
                prevRectToggle = null;
            }
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play || operationType == OperationType.None)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, eventData.position, this.canvas.worldCamera, out this.endPoint);
        bool inSubject = false;
        currentRectToggle = null;
        if (answerItem != null)
        {
            // The piece is moved to the release point first, so the final subject test uses where
            // it was dropped.
            beginZone.anchoredPosition = endPoint;
            inSubject = this.CheckInCardRectMaxArea(card.currentQuestion.subjectItems, beginZone.rect);
            if (operationType == OperationType.Add)
            {
                //判断是否在题目区域
                AnswerItem[] items;
                if (inSubject)
                {
                    switch (card.card.answerType)
                    {
                        // Many: a subject may take several answers but not two with the same zone
                        // id. For example, with answer 5 already on subject A, another 5 dropped
                        // on A goes straight back to the pool, while an 8 is added.
                        case AnswerType.Many:
                            items = useAnswer.Where(x => x.subject == currentRectToggle && x.answer.interactionZone.id == beginZone.interactionZone.id).ToArray();
                            if (items.Length == 0)
                            {
                                answerItem.subject = currentRectToggle;
                                AddAnswer(answerItem);
                            }
                            else
                            {
                                AddToAnswerPool(answerItem);
                            }
                            break;
                        // MultiselectOneToMany: an answer id may sit on one subject only, so every
                        // placed pair with this id comes off before the new one is added.
                        case AnswerType.MultiselectOneToMany:
                            // ToArray takes a snapshot because RemoveAnswer removes from
                            // useAnswer; looping over the live query while the list changes would
                            // throw.
                            items = useAnswer.Where(x => x.answer.interactionZone.id == beginZone.interactionZone.id).ToArray();
                            for (int i = 0; i < items.Length; i++)
                            {
                                RemoveAnswer(items[i]);
                            }
                            answerItem.subject = currentRectToggle;
                            AddAnswer(answerItem);
                            break;
                        // Any other type: a subject holds one answer, so whatever sits on the
                        // target subject is removed first.
                        default:
                            items = useAnswer.Where(x => x.subject == currentRectToggle).ToArray();
                            for (int i = 0; i < items.Length; i++)
                            {
                                RemoveAnswer(items[i]);
                            }
                            answerItem.subject = currentRectToggle;
                            AddAnswer(answerItem);
                            break;
                    }
                    currentRectToggle.toggle.isOn = false;
                    currentRectToggle = null;
                }
                else
                {
                    // Dropped outside every subject: any placed pair using this very toggle is
                    // taken off, the piece goes home to its zone pivot, and the new pair is
                    // pooled.
                    items = useAnswer.Where(x => x.answer == beginZone).ToArray();
                    for (int i = 0; i < items.Length; i++)
                    {
                        RemoveAnswer(items[i]);
                    }
                    beginZone.anchoredPosition = beginZone.zone.pivot;
                    AddToAnswerPool(answerItem);
                }

                beginZone.toggle.isOn = false;
                beginZone = null;
                answerItem = null;
            }
            else if (operationType == OperationType.Reverse)
            {
                if (inSubject)
                {
                    //判断是否反移动到原题
                    if (currentRectToggle == answerItem.subject)
                    {
                        answerItem.answer.toggle.isOn = false;
                        answerItem.subject.toggle.isOn = false;
                        // Dropped back on its own subject: the pairing is unchanged and the piece
                        // snaps to the same spot AddAnswer gives it.
                        answerItem.answer.anchoredPosition = answerItem.subject.interactionZone.attract.pivot + answerItem.answer.interactionZone.attract.rect.center - answerItem.answer.interactionZone.attract.pivot;
                    }
                    else
                    {
                        AnswerItem[] items;
                        switch (card.card.answerType)
                        {
                            // Many: if the target already holds this answer id, the moved pair is
                            // removed rather than doubled.
                            case AnswerType.Many:
                                items = useAnswer.Where(x => x.subject == currentRectToggle && x.answer.interactionZone.id == beginZone.interactionZone.id).ToArray();
                                if (items.Length == 0)
                                {
                                    MoveAnswerToOtherSubject(answerItem, currentRectToggle);
                                }
                                else
                                {
                                    RemoveAnswer(answerItem);
                                }
                                break;
                            case AnswerType.MultiselectOneToMany:
                                // The moving item's own link is removed before the sweep. The
                                // sweep leaves the moving item itself in useAnswer.
                                RemoveAnswer(answerItem.subject, answerItem.answer);
                                items = useAnswer.Where(x => x != answerItem && x.answer.interactionZone.id == answerItem.answer.interactionZone.id).ToArray();
                                for (int i = 0; i < items.Length; i++)
                                {
                                    RemoveAnswer(items[i]);
                                }
                                MoveAnswerToOtherSubject(answerItem, currentRectToggle);
                                break;
                            // One answer per subject: the target's current answers are cleared
                            // before the pair moves there.
                            default:
                                items = useAnswer.Where(x => x.subject == currentRectToggle).ToArray();
                                Debug.Log(currentRectToggle.interactionZone.id + ":" + items.Length);
                                for (int i = 0; i < items.Length; i++)
                                {
                                    RemoveAnswer(items[i]);
                                }
                                MoveAnswerToOtherSubject(answerItem, currentRectToggle);
                                break;
                        }
                        currentRectToggle.toggle.isOn = false;
                        currentRectToggle = null;
                        answerItem = null;
                    }

                }
                else
                {
                    // Dropped outside all subjects: the pair is taken off and pooled, and its
                    // piece returns home.
                    RemoveAnswer(answerItem);
                }
            }
        }
    }

    /// <summary>
    /// Moves a placed pair to another subject while it stays in useAnswer. The base link is
    /// dropped, the subject swapped and a link registered again, then the piece is placed the same
    /// way AddAnswer places it.
    /// </summary>
    private void MoveAnswerToOtherSubject(AnswerItem item, UICardRectToggle subject)
    {
        RemoveAnswer(item.subject, item.answer);
        item.subject = subject;
        AddAnswer(answerItem.subject, answerItem.answer);
        item.answer.toggle.isOn = false;
        item.answer.anchoredPosition = item.subject.interactionZone.attract.pivot + item.answer.interactionZone.attract.rect.center - item.answer.interactionZone.attract.pivot;
        if (card.card.isScale)
        {
            item.answer.pointImage.rectTransform.sizeDelta = item.subject.interactionZone.attract.rect.size;
        }
    }

    /// <summary>
    /// Places a pair. The piece is positioned and, with isScale, resized, the link is registered
    /// through the two-argument overload on the base, and the pair is recorded in useAnswer.
    /// </summary>
    private void AddAnswer(AnswerItem item)
    {
        // The piece's pivot goes to the subject's attract pivot, shifted by the answer attract
        // rect's center minus its pivot. For example, subject pivot (200,100), answer center
        // (50,40) and answer pivot (50,30) give (200,110).
        item.answer.anchoredPosition = item.subject.interactionZone.attract.pivot + item.answer.interactionZone.attract.rect.center - item.answer.interactionZone.attract.pivot;
        if (card.card.isScale)
        {
            item.answer.pointImage.rectTransform.sizeDelta = item.subject.interactionZone.attract.rect.size;
        }
        AddAnswer(item.subject, item.answer);
        useAnswer.Add(item);
    }

    /// <summary>
    /// Undoes a placement. The piece goes home to its zone pivot and is unchecked, with isScale its
    /// size is restored, then the base link and the useAnswer entry are dropped and the pair is
    /// pooled. Callers looping over useAnswer must loop over a copy.
    /// </summary>
    private void RemoveAnswer(AnswerItem item)
    {
        item.answer.anchoredPosition = item.answer.zone.pivot;
        item.answer.toggle.isOn = false;
        if (card.card.isScale)
        {
            item.answer.pointImage.rectTransform.sizeDelta = item.answer.interactionZone.attract.rect.size;
        }
        RemoveAnswer(item.subject, item.answer);
        useAnswer.Remove(item);
        AddToAnswerPool(item);
    }

    /// <summary>
    /// In the copying types a pooled copy is hidden; in the other types the original toggle stays
    /// visible at home. GetAnswerItem shows it again on reuse.
    /// </summary>
    private void AddToAnswerPool(AnswerItem item)
    {
        answerPool.Enqueue(item);
        if (card.card.answerType == AnswerType.Many
            || card.card.answerType == AnswerType.MultiselectManyToMany)
        {
            item.answer.SetActive(false);
        }
    }

    /// <summary>
    /// Returns on the first placed pair, in useAnswer order, whose piece rect holds the point. As a
    /// side effect it sets the answerItem field, and it checks the piece only when the hit pair
    /// differs from the current one.
    /// </summary>
    private bool CheckInAnswerItem(List<AnswerItem> zones, Vector2 point)
    {
        bool answerTrigger = false;
        for (int i = 0; i < zones.Count; i++)
        {
            if (zones[i].answer.rect.Contains(point))
            {
                answerTrigger = true;
                if (answerItem != zones[i])
                {
                    answerItem = zones[i];
                    answerItem.answer.toggle.isOn = true;
                }
                break;
            }
        }
        return answerTrigger;
    }

    /// <summary>
    /// Collects first and removes afterwards, since RemoveAnswer shrinks useAnswer while the nested
    /// loop indexes it. Matching is by zone id, so pairs on any subject sharing a current subject's
    /// id are taken too.
    /// </summary>
    private void ClearCurrentQuestionAnswer()
    {
        //先清理当前题目所有答案
        List<AnswerItem> list = new List<AnswerItem>();
        SubjectItem[] subjects = card.currentQuestion.model.subjectItems;
        for (int i = 0; i < subjects.Length; i++)
        {
            for (int j = 0; j < useAnswer.Count; j++)
            {
                if (useAnswer[j].subject.interactionZone.id == subjects[i].zone.id)
                {
                    list.Add(useAnswer[j]);
                }
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            RemoveAnswer(list[i]);
        }
    }

    #region 重写方法，不需要的答案类型抛弃
    /// <summary>
    /// Walks every question, not only the current one. For each wrong answer id recorded on a
    /// subject, every placed pair matching both subject and answer id is checked, shown in the
    /// error color and recorded. errorAnswer is rebuilt from empty on each call.
    /// </summary>
    public override void ShowErrorAnswer()
    {
        errorAnswer.Clear();
        for (int k = 0; k < card.questionList.Count; k++)
        {
            UIQuestion question = card.questionList[k];
            for (int i = 0; i < question.model.subjectItems.Length; i++)
            {
                SubjectItem subject = question.model.subjectItems[i];
                for (int j = 0; j < subject.errorAnswer.Count; j++)
                {
                    AnswerItem[] items = useAnswer.Where(x => x.subject.interactionZone.id == subject.zone.id && x.answer.interactionZone.id == subject.errorAnswer[j]).ToArray();
                    for (int l = 0; l < items.Length; l++)
                    {
                        items[l].answer.toggle.isOn = true;
                        items[l].answer.image.enabled = true;
                        items[l].answer.image.color = card.card.color.errorAnswer;
                    }
                    errorAnswer.AddRange(items);
                }
            }
        }
    }

    /// <summary>
    /// Unchecks, hides the image of and recolors every pair recorded by the last ShowErrorAnswer;
    /// the list itself stays until the next ShowErrorAnswer clears it.
    /// </summary>
    public override void CloseErrorAnswer()
    {
        Debug.Log("Drag:CloseErrorAnswer");
        for (int i = 0; i < errorAnswer.Count; i++)
        {
            errorAnswer[i].answer.toggle.isOn = false;
            errorAnswer[i].answer.image.enabled = false;
            errorAnswer[i].answer.image.color = card.card.color.answerItemFrame;
        }
    }

    /// <summary>
    /// Replaces the current question's placements with answer set number index, which must exist
    /// for every subject. The UI subject list and the model subjectItems array are read at the same
    /// position i, so they must line up. Ids that GetUICardRectToggle maps to null are skipped.
    /// </summary>
    public override void ShowRightAnswer(int index)
    {
        ClearCurrentQuestionAnswer();
        for (int i = 0; i < card.currentQuestion.subjectItems.Count; i++)
        {
            UICardRectToggle subject = card.currentQuestion.subjectItems[i];
            SubjectItem subjectItem = card.currentQuestion.model.subjectItems[i];
            for (int j = 0; j < subjectItem.answers[index].answer.Count; j++)
            {
                UICardRectToggle answer = GetUICardRectToggle(card.currentQuestion.answerItems, subjectItem.answers[index].answer[j]);
                if (answer != null)
                {
                    AnswerItem item = GetAnswerItem();
                    if (card.card.answerType == AnswerType.Many
                        || card.card.answerType == AnswerType.MultiselectManyToMany)
                    {
                        GetAnswerItem(ref item, answer);
                    }
                    else
                    {
                        item.answer = answer;
                    }
                    item.subject = subject;
                    AddAnswer(item);
                }
            }
        }
    }

    public override void Restore()
    {
        Debug.Log("恢复原样");
        // Unlinks and pools each pair directly instead of calling RemoveAnswer, which would remove
        // from useAnswer while this loop indexes it; the list is cleared once afterwards.
        for (int i = 0; i < useAnswer.Count; i++)
        {
            AnswerItem item = useAnswer[i];
            RemoveAnswer(item.subject, item.answer);
            AddToAnswerPool(item);
        }
        useAnswer.Clear();

        // Every answer toggle of every question is sent home, resized with isScale, and shown
        // again. Each subject's recorded wrong answers are cleared.
        for (int i = 0; i < card.questionList.Count; i++)
        {
            UIQuestion questionItem = card.questionList[i];
            for (int j = 0; j < questionItem.answerItems.Count; j++)
            {
                UICardRectToggle cardRectToggle = questionItem.answerItems[j];
                cardRectToggle.anchoredPosition = cardRectToggle.zone.pivot;
                if (card.card.isScale)
                {
                    cardRectToggle.rectTransform.sizeDelta = cardRectToggle.interactionZone.frame.rect.size;
                    cardRectToggle.pointImage.rectTransform.sizeDelta = cardRectToggle.interactionZone.attract.rect.size;
                }
                cardRectToggle.SetActive(true);
            }
            for (int j = 0; j < questionItem.model.subjectItems.Length; j++)
            {
                SubjectItem subject = questionItem.model.subjectItems[j];
                subject.errorAnswer.Clear();
            }
        }
    }
    #endregion
}
