/*
 * Lets the player answer a card by drawing lines between subject zones and answer zones, and keeps
 * those lines matched to the recorded answers. Outside PATH mode, a press on a zone starts a drag
 * that stretches a pooled UILine. On release the line is either committed as subject-to-answer or
 * returned to the pool. In PATH mode lines come from taps: a subject tap starts a path, and each
 * answer tap extends the chain from the current head or steps it back. useLine holds the visible
 * lines and linePool the hidden ones, and every add to or removal from useLine goes with an
 * AddAnswer or RemoveAnswer call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Model;

public class UICardTypeLine : UICardTypeBase
{
    public UILine linePrefab;
    public Canvas canvas;
    /// <summary>
    /// The line being dragged outside PATH mode. OnBeginDrag sets it, and AddLine(bool) commits or
    /// pools it on release and then nulls it. In PATH mode it only briefly holds a new segment.
    /// </summary>
    private UILine line;
    /// <summary>
    /// -1 means no path is in progress, 0 means a subject was pressed, and above 0 means an answer
    /// was pressed. Only its sign and zero are read, so the increment counts presses rather than
    /// segments.
    /// </summary>
    private int pathIndex = 0;
    private List<UILine> useLine = new List<UILine>();
    private Queue<UILine> linePool = new Queue<UILine>();
    /// <summary>
    /// Lines recoloured by ShowErrorAnswer, kept so CloseErrorAnswer can restore them. A line may
    /// be listed more than once, which is harmless because restoring only sets a colour.
    /// </summary>
    private List<UILine> errorLine = new List<UILine>();


    protected override void Start()
    {
        base.Start();
        // Overrides the field's initial 0. Without this, the first answer press in PATH mode would
        // take the pathIndex >= 0 branch and never seed beginZone from the first subject.
        pathIndex = -1;
    }

    /// <summary>
    /// Reuses a pooled line when there is one. New instances are parented with worldPositionStays
    /// false, so their anchored positions are in this rect's local space, the same space the
    /// pointer positions are converted into.
    /// </summary>
    private UILine AddLine()
    {
        UILine line;
        if (linePool.Count > 0)
        {
            line = linePool.Dequeue();
        }
        else
        {
            line = Instantiate(linePrefab);
            line.rectTransform.SetParent(rectTransform, false);
        }
        line.gameObject.SetActive(true);
        return line;
    }

    /// <summary>
    /// beginPoint must be set before endPoint, because the endPoint setter recomputes length and
    /// rotation from the current beginPoint.
    /// </summary>
    private UILine AddLine(Vector2 begin, Vector2 end)
    {
        UILine line = AddLine();
        line.beginPoint = begin;
        line.endPoint = end;
        return line;
    }

    /// <summary>
    /// Snaps both ends to the zones' pivots. The begin-then-end order matters for the same reason
    /// as in the point overload.
    /// </summary>
    private UILine AddLine(UICardRectToggle begin, UICardRectToggle end)
    {
        UILine line = AddLine();
        line.beginZone = begin;
        line.endZone = end;

        return line;
    }

    /// <summary>
    /// Hides the line and clears the toggles it lit. In PATH mode the begin toggle is left alone
    /// because it is the end of the previous segment. A drag line dropped outside every zone has
    /// no end zone.
    /// </summary>
    private void AddToLinePool(UILine line)
    {
        line.gameObject.SetActive(false);
        if (card.card.answerType != AnswerType.PATH && line.beginZone != null)
        {
            line.beginZone.toggle.isOn = false;
        }
        if (line.endZone != null)
        {
            line.endZone.toggle.isOn = false;
        }
        linePool.Enqueue(line);
    }

    /// <summary>
    /// Removes every line, not just those of the current question. In PATH mode each answer is
    /// removed from the current subject rather than from the line's begin zone, matching how
    /// AddPathAnswer recorded it.
    /// </summary>
    private void ClearAllLine()
    {
        pathIndex = -1;
        for (int i = 0; i < useLine.Count; i++)
        {
            if (card.card.answerType == AnswerType.PATH)
            {
                RemovePathAnswer(useLine[i]);
            }
            else
            {
                RemoveAnswer(useLine[i]);
            }

            AddToLinePool(useLine[i]);
        }

        useLine.Clear();
    }

    /// <summary>
    /// Removes only the lines of the current question. In PATH mode it also removes lines that
    /// start from a zone listed in a subject's myAnswer. Several subjects or answer ids can match
    /// one line, so each line is removed once.
    /// </summary>
    public void ClearCurrentQuestionLine()
    {
        pathIndex = -1;
        List<UILine> removeLines = new List<UILine>();
        foreach (var subject in card.currentQuestion.model.subjectItems)
        {
            for (int i = 0; i < useLine.Count; i++)
            {
                if (useLine[i].beginZone.interactionZone.id == subject.zone.id)
                {
                    removeLines.Add(useLine[i]);
                }
                else if ((card.card.answerType == AnswerType.PATH) && subject.myAnswer != null)
                {
                    for (int j = 0; j < subject.myAnswer.Count; j++)
                    {
                        if (useLine[i].beginZone.interactionZone.id == subject.myAnswer[j])
                        {
                            removeLines.Add(useLine[i]);
                        }
                    }
                }
            }
        }

        removeLines = removeLines.Distinct().ToList();
        for (int i = 0; i < removeLines.Count; i++)
        {
            Debug.Log(removeLines[i].beginZone.interactionZone.id);
            if (card.card.answerType == AnswerType.PATH)
            {
                RemovePathAnswer(removeLines[i]);
            }
            else
            {
                RemoveAnswer(removeLines[i]);
            }

            AddToLinePool(removeLines[i]);
            useLine.Remove(removeLines[i]);
        }
    }

    #region PointerDown
    /// <summary>
    /// Outside PATH mode, a press on a subject selects Add, a press on an answer selects Reverse,
    /// and a press elsewhere selects None, which makes the drag and release handlers return early.
    /// The hit zone is read from currentRectToggle after CheckInCardRect returns true.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play)
        {
            return;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out beginPoint);
        if (card.card.answerType != AnswerType.PATH)
        {
            if (CheckInCardRect(card.currentQuestion.subjectItems, beginPoint))
            {
                operationType = OperationType.Add;
                beginZone = currentRectToggle;
                currentRectToggle.toggle.isOn = true;
            }
            else if (CheckInCardRect(card.currentQuestion.answerItems, beginPoint))
            {
                operationType = OperationType.Reverse;
                beginZone = currentRectToggle;
                currentRectToggle.toggle.isOn = true;
            }
            else
            {
                operationType = OperationType.None;
            }
        }
        else
        {
            // PATH: pressing a subject discards the whole path and its answers and makes that
            // subject the head.
            if (CheckInCardRect(card.currentQuestion.subjectItems, beginPoint))
            {
                ClearAllLine();
                pathIndex = 0;
                beginZone = currentRectToggle;
                currentRectToggle.toggle.isOn = true;
                card.currentQuestion.answerToggleGroup.SetAllTogglesOff();
                card.currentQuestion.ClearAnswer();
            }
            else if (CheckInCardRect(card.currentQuestion.answerItems, beginPoint))
            {
                // Pressing an answer with no path started begins one from the first subject. For
                // example, after Start pathIndex is -1, so it becomes 1 and subjectItems[0] is lit
                // as head. The pressed answer is only remembered in endZone, and AddPath decides
                // what to do on release.
                if (pathIndex >= 0)
                {
                    pathIndex++;
                }
                else
                {
                    pathIndex = 1;
                    beginZone = card.currentQuestion.subjectItems[0];
                    beginZone.toggle.isOn = true;
                }

                endZone = currentRectToggle;
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // PATH lines come from taps, so drags are ignored there. A press outside every zone also
        // leaves nothing to draw.
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play || card.card.answerType == AnswerType.PATH ||
            operationType == OperationType.None)
        {
            return;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out endPoint);
        line = AddLine(beginPoint, endPoint);
        if (operationType == OperationType.Add)
        {
            line.color = card.card.color.line;
        }
        else
        {
            line.color = card.card.color.line;
        }
    }

    /// <summary>
    /// Moves the loose end with the pointer and tracks the target zone under it: Add looks only at
    /// answers, Reverse only at subjects.
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play || card.card.answerType == AnswerType.PATH
            || operationType == OperationType.None)
        {
            return;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out endPoint);
        bool isInto = false;
        // Cleared on each call so that a zone hit on an earlier call is not taken for the current
        // one.
        currentRectToggle = null;
        if (operationType == OperationType.Add)
        {
            isInto = CheckInCardRect(card.currentQuestion.answerItems, endPoint);
        }
        else if (operationType == OperationType.Reverse)
        {
            isInto = CheckInCardRect(card.currentQuestion.subjectItems, endPoint);
        }

        // prevRectToggle keeps the last hovered target, and its toggle is turned off once the
        // pointer leaves all targets.
        if (isInto)
        {
            prevRectToggle = currentRectToggle;
        }

        if (!isInto && currentRectToggle != null)
        {
            currentRectToggle.toggle.isOn = false;
            currentRectToggle = null;
        }

        if (!isInto && prevRectToggle != null)
        {
            prevRectToggle.toggle.isOn = false;
            prevRectToggle = null;
        }

        if (line != null)
        {
            line.endPoint = endPoint;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        // The PATH handling here does not set operationType, so None only stops release handling
        // in the other modes.
        if (eventData.button != PointerEventData.InputButton.Left || card.state != CardGameState.Play ||
            (operationType == OperationType.None && card.card.answerType != AnswerType.PATH))
        {
            return;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out endPoint);
        if (card.card.answerType != AnswerType.PATH)
        {
            if (operationType == OperationType.Add)
            {
                AddLineSubjectToAnswer(endPoint);
            }
            else if (operationType == OperationType.Reverse)
            {
                AddLineAnswerToSubject(endPoint);
            }

            // Reset so that drag events are ignored until the next press sets a mode.
            operationType = OperationType.None;
        }
        else
        {
            AddPath(endPoint);
        }
    }

    /// <summary>
    /// When dropped over an answer, the line is bound from the pressed subject to that answer,
    /// which also snaps it from the raw drag points to the zone pivots. The subject group is
    /// switched off whether or not the drop hit a zone.
    /// </summary>
    private void AddLineSubjectToAnswer(Vector2 point)
    {
        bool isInZone = CheckInCardRect(card.currentQuestion.answerItems, point);
        card.currentQuestion.subjectToggleGroup.SetAllTogglesOff();
        if (isInZone && currentRectToggle != null)
        {
            endZone = currentRectToggle;
            currentRectToggle.toggle.isOn = false;
            currentRectToggle = null;

            line.beginZone = beginZone;
            line.endZone = endZone;
        }

        AddLine(isInZone);
    }

    /// <summary>
    /// Mirror of AddLineSubjectToAnswer. The drag starts on an answer, but the zones are swapped so
    /// each committed line still runs subject to answer, which is the order AddAnswer and the
    /// conflict checks compare against.
    /// </summary>
    private void AddLineAnswerToSubject(Vector2 point)
    {
        bool isInZone = CheckInCardRect(card.currentQuestion.subjectItems, point);
        card.currentQuestion.answerToggleGroup.SetAllTogglesOff();
        if (isInZone && currentRectToggle != null)
        {
            endZone = currentRectToggle;
            currentRectToggle.toggle.isOn = false;
            currentRectToggle = null;

            line.beginZone = endZone;
            line.endZone = beginZone;
        }

        AddLine(isInZone);
    }

    /// <summary>
    /// Drawing a line that already exists removes both the old line and the new copy, so it works
    /// as a toggle. Otherwise, lines that conflict under the answer type are removed before the new
    /// one is recorded. A drop outside every zone just pools the line.
    /// </summary>
    private void AddLine(bool isInZone)
    {
        if (line != null)
        {
            if (isInZone)
            {
                if (!RemoveLine(line))
                {
                    // remove conflicting lines
                    UILine[] checks = new UILine[0];
                    switch (card.card.answerType)
                    {
                        case AnswerType.SINGLE:
                            // SINGLE: an answer zone takes one subject. With S1 to A drawn,
                            // drawing S2 to A removes S1 to A.
                            checks = useLine.Where(x => x.endZone == line.endZone).ToArray();
                            break;
                        case AnswerType.MULTI:
                            // MULTI only clears an exact duplicate, so one subject can link to
                            // several answers and one answer to several subjects.
                            checks = useLine.Where(x => x.beginZone == line.beginZone && x.endZone == line.endZone).ToArray();
                            break;
                        default:
                            // Default: one line per subject and per answer. With S1 to A and S2 to
                            // B drawn, drawing S1 to B removes both before adding S1 to B.
                            checks = useLine.Where(x => x.beginZone == line.beginZone || x.endZone == line.endZone).ToArray();
                            break;
                    }

                    for (int i = 0; i < checks.Length; i++)
                    {
                        AddToLinePool(checks[i]);
                        useLine.Remove(checks[i]);
                        RemoveAnswer(checks[i]);
                    }

                    useLine.Add(line);
                    AddAnswer(line);
                }
            }
            else
            {
                AddToLinePool(line);
            }
            line = null;
        }
    }

    /// <summary>
    /// Returns true when the line duplicates one in useLine. The existing copies are removed with
    /// their answers and the new line is pooled as well; the caller still clears its line field.
    /// </summary>
    private bool RemoveLine(UILine line)
    {
        if (line != null)
        {
            UILine[] checks = useLine.Where(x => x.beginZone == line.beginZone && x.endZone == line.endZone).ToArray();
            for (int i = 0; i < checks.Length; i++)
            {
                AddToLinePool(checks[i]);
                useLine.Remove(checks[i]);
                RemoveAnswer(checks[i]);
            }

            if (checks.Length > 0)
            {
                AddToLinePool(line);
                line = null;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Handles the release of a PATH tap. It acts only when the release lands on the zone that was
    /// pressed; a release elsewhere cancels the tap and unlights any zone no line uses.
    /// </summary>
    private void AddPath(Vector2 point)
    {
        // Subject tap: releasing on the same subject keeps it as head. Releasing anywhere else
        // unlights it and resets the path.
        if (pathIndex == 0)
        {
            if (CheckInCardRect(card.currentQuestion.subjectItems, point))
            {
                if (beginZone != currentRectToggle)
                {
                    beginZone.toggle.isOn = false;
                    currentRectToggle.toggle.isOn = false;
                    pathIndex = -1;
                }
                else
                {
                    prevRectToggle = beginZone;
                }
            }
            else
            {
                beginZone.toggle.isOn = false;
                currentRectToggle.toggle.isOn = false;
                pathIndex = -1;
            }
        }
        else if (pathIndex > 0 && CheckInCardRect(card.currentQuestion.answerItems, point))
        {
            // Pressed and released on different answers: each one is unlit unless a line still
            // touches it.
            if (endZone != currentRectToggle)
            {
                HideZone(endZone);
                HideZone(currentRectToggle);
            }
            else
            {
                // check if clear line
                UILine[] checkLines = useLine.Where(x => x.beginZone == endZone && x.endZone == beginZone).ToArray();
                // No segment leads from the pressed answer to the head. If the answer is not on
                // the path yet, a head-to-answer segment is added and the answer becomes the head.
                // For example, starting from S and tapping A then B gives S to A and A to B.
                if (checkLines.Length == 0)
                {
                    checkLines = useLine.Where(x => x.beginZone == endZone || x.endZone == endZone).ToArray();
                    if (checkLines.Length == 0)
                    {
                        line = AddLine(beginZone, endZone);
                        line.color = card.card.color.line;
                        useLine.Add(line);
                        endZone.toggle.isOn = true;
                        AddPathAnswer(line);
                        beginZone = endZone;
                        prevRectToggle = endZone;
                        line = null;
                    }
                    else if (prevRectToggle == currentRectToggle)
                    {
                        // clear lines
                        for (int i = 0; i < checkLines.Length; i++)
                        {
                            AddToLinePool(checkLines[i]);
                            useLine.Remove(checkLines[i]);
                            RemovePathAnswer(checkLines[i]);
                            checkLines[i].endZone.toggle.isOn = false;
                            beginZone = checkLines[i].beginZone;
                            currentRectToggle = beginZone;
                            prevRectToggle = beginZone;
                        }
                    }
                }
                else
                {
                    // The pressed answer is the node just before the head. Its segment to the head
                    // is removed, the old head is unlit, and the pressed answer becomes the head.
                    for (int i = 0; i < checkLines.Length; i++)
                    {
                        AddToLinePool(checkLines[i]);
                        useLine.Remove(checkLines[i]);
                        RemovePathAnswer(checkLines[i]);
                    }
                    if (prevRectToggle != null)
                    {
                        prevRectToggle.toggle.isOn = false;
                    }
                    beginZone = endZone;
                    prevRectToggle = currentRectToggle;
                }
            }
        }
        else
        {
            // Released outside the answers, or no path is in progress: the pressed answer stays
            // lit only if a line uses it.
            HideZone(endZone);
            currentRectToggle = null;
        }
    }

    /// <summary>
    /// Unlights a zone only if no line starts or ends there, so zones on drawn lines keep their
    /// highlight.
    /// </summary>
    private void HideZone(UICardRectToggle zone)
    {
        if (zone != null)
        {
            UILine[] checkLines = useLine.Where(x => x.beginZone == zone || x.endZone == zone).ToArray();
            if (checkLines.Length == 0)
            {
                zone.toggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// Path answers are all recorded under the current subject, keyed by each segment's end zone;
    /// the segment's begin zone is not stored.
    /// </summary>
    private void AddPathAnswer(UILine line)
    {
        AddAnswer(card.currentQuestion.currentSubject, line.endZone);
    }

    private void RemovePathAnswer(UILine line)
    {
        RemoveAnswer(card.currentQuestion.currentSubject, line.endZone);
    }

    private void AddAnswer(UILine line)
    {
        AddAnswer(line.beginZone, line.endZone);
    }

    private void RemoveAnswer(UILine line)
    {
        RemoveAnswer(line.beginZone, line.endZone);
    }
    #endregion

    #region ErrorAnswer
    /// <summary>
    /// Recolours the lines of wrong answers across every question, not only the current one. In
    /// PATH mode a line is marked if either end is a wrong answer id; otherwise only a line from
    /// the subject to a wrong answer is marked.
    /// </summary>
    public override void ShowErrorAnswer()
    {
        errorLine.Clear();
        UILine[] checkLines;
        if (card.card.answerType == AnswerType.PATH)
        {
            for (int i = 0; i < card.questionList.Count; i++)
            {
                UIQuestion question = card.questionList[i];
                question.ShowErrorAnswer();
                for (int j = 0; j < question.model.subjectItems.Length; j++)
                {
                    SubjectItem subject = question.model.subjectItems[j];
                    for (int k = 0; k < subject.errorAnswer.Count; k++)
                    {
                        checkLines = useLine.Where(x => x.beginZone.interactionZone.id == subject.errorAnswer[k] || x.endZone.interactionZone.id == subject.errorAnswer[k]).ToArray();
                        for (int l = 0; l < checkLines.Length; l++)
                        {
                            checkLines[l].color = card.card.color.errorAnswer;
                        }
                        errorLine.AddRange(checkLines);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < card.questionList.Count; i++)
            {
                UIQuestion question = card.questionList[i];
                question.ShowErrorAnswer();
                for (int j = 0; j < question.model.subjectItems.Length; j++)
                {
                    SubjectItem subject = question.model.subjectItems[j];
                    for (int k = 0; k < subject.errorAnswer.Count; k++)
                    {
                        checkLines = useLine.Where(x => x.beginZone.interactionZone.id == subject.zone.id && x.endZone.interactionZone.id == subject.errorAnswer[k]).ToArray();
                        for (int l = 0; l < checkLines.Length; l++)
                        {
                            checkLines[l].color = card.card.color.errorAnswer;
                        }
                        errorLine.AddRange(checkLines);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores the normal colour on the lines ShowErrorAnswer marked and lets each question clear
    /// its own error display.
    /// </summary>
    public override void CloseErrorAnswer()
    {
        Debug.Log("Line:CloseErrorAnswer");
        for (int i = 0; i < errorLine.Count; i++)
        {
            errorLine[i].color = card.card.color.line;
        }

        for (int i = 0; i < card.questionList.Count; i++)
        {
            card.questionList[i].CloseErrorAnswer();
        }
    }
    #endregion


    #region Restore
    /// <summary>
    /// Replaces the player's lines with the answer stored at the given index. The UI subject list
    /// and the model subject list are paired by position, so they must stay in the same order.
    /// </summary>
    public override void ShowRightAnswer(int index)
    {
        if (card.card.answerType == AnswerType.PATH)
        {
            ClearAllLine();
        }
        else
        {
            ClearCurrentQuestionLine();
        }

        for (int i = 0; i < card.currentQuestion.subjectItems.Count; i++)
        {
            UICardRectToggle subject = card.currentQuestion.subjectItems[i];
            SubjectItem item = card.currentQuestion.model.subjectItems[i];
            UICardRectToggle previousZone = subject;
            // Answers [A, B, C] give S to A, A to B and B to C in PATH mode, and S to A, S to B
            // and S to C otherwise. An id with no matching zone is skipped, so in PATH mode the
            // next answer found links from the last one found.
            for (int j = 0; j < item.answers[index].answer.Count; j++)
            {
                UICardRectToggle answer = GetUICardRectToggle(card.currentQuestion.answerItems, item.answers[index].answer[j]);
                if (answer != null)
                {
                    UILine lineTemp = AddLine(previousZone, answer);
                    if (card.card.answerType == AnswerType.PATH)
                    {
                        answer.toggle.isOn = true;
                        AddAnswer(subject, answer);
                        previousZone = answer;
                    }
                    else
                    {
                        AddAnswer(lineTemp);
                    }
                    lineTemp.color = card.card.color.line;
                    useLine.Add(lineTemp);
                }
            }
        }
    }

    /// <summary>
    /// Removes every line with its answer and resets pathIndex.
    /// </summary>
    public override void Restore()
    {
        ClearAllLine();
    }
    #endregion
}
