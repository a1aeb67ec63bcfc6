/*
 * Drives an on-screen hint that walks a learner through each correct answer of the current card
 * question. Init picks the card-type component that matches the card's type and subscribes to its
 * add and remove answer events. UseGuidance then points the hint at the next right answer. The
 * event handlers compare the user's pairing with the guided subject and answer by toggle id. On a
 * match the hint is hidden and the archive records that guidance was used for that card type; Line
 * cards are handled on removal instead of on addition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GuidanceManager : MonoBehaviour {
	public Guidance guidance;
	public UICardDetail card;
	//用于访问不同卡片类型选中和添加删除
	private UICardTypeBase cardType;
	public RectTransform rect_card;
	public RectTransform rect_outside;
	private UICardRectToggle guidanceSubject;
	private UICardRectToggle guidanceAnswer;
	//需要指导的正确答案
	private List<UICardRectToggle> rightAnswer;
	//指导框当前索引
	private int rightAnswerIndex = -1;

	// Use this for initialization
	void Start () {
		
	}

	public void Init()
	{
		// Only these three card types assign cardType, and the two subscriptions below depend on
		// it.
		switch (card.card.type) {
		case Model.CardType.ClickPair:
			cardType = card.typeClick;
			break;
		case Model.CardType.DragPair:
			cardType = card.typeDrag;
			break;
		case Model.CardType.Line:
			cardType = card.typeLine;
			break;
		}
			
		cardType.onAddAnswer += OnAddAnswer;
		cardType.onRemoveAnswer += OnRemoveAnswer;
	}

	void OnDestroy () {
		if (cardType != null) {
			cardType.onAddAnswer -= OnAddAnswer;
			cardType.onRemoveAnswer -= OnRemoveAnswer;
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	//是否需要执行组件
	public bool IsUseGuidance()
	{
		return GameData.currentIsland == Model.IslandType.Learn;
	}

	//依次指导每个正确答案
	public void UseGuidance()
	{
		guidance.SetActive (true);
		// The answer list is loaded lazily and reloaded after a full pass clears it. Example: with
		// two answers, the first and second calls guide index 0 and 1. The third call resets the
		// index to -1 and clears the list, and the fourth reloads it and starts at 0 again.
		if (rightAnswer == null || rightAnswer.Count == 0) {
			rightAnswer = card.currentQuestion.GetCurrentSubjectUIRightAnswer ();
		}
		rightAnswerIndex++;
		if (rightAnswerIndex < rightAnswer.Count) {
			//重设指导框对应的物体
			guidanceSubject = card.currentQuestion.currentSubject;
			guidanceAnswer = rightAnswer [rightAnswerIndex];
			switch (card.card.type) {
			case Model.CardType.ClickPair:
				guidance.Click (rightAnswer [rightAnswerIndex].interactionZone.frame.rect.center);
				break;
			case Model.CardType.DragPair:
				// DragPair passes the answer zone first and the subject zone second; the Line case
				// below passes them in the reverse order.
				guidance.Drop (rightAnswer [rightAnswerIndex].zone.rect.center, card.currentQuestion.currentSubject.zone.rect.center);
				break;
			case Model.CardType.Line:
				if (card.card.answerType != Model.AnswerType.Null) {
					guidance.Drop (card.currentQuestion.currentSubject.zone.rect.center, rightAnswer [rightAnswerIndex].zone.rect.center);
				}
				break;
			}
		} else {
			rightAnswerIndex = -1;
			rightAnswer.Clear ();
		}
	}

	private void OnAddAnswer(UICardRectToggle subject,UICardRectToggle answer)
	{
		// Toggle ids are compared, not object references. For Line cards with an answer type, a
		// match shows a drop from the answer back to the subject instead of hiding the hint.
		if (guidanceSubject.toggle.id == subject.toggle.id && guidanceAnswer.toggle.id == answer.toggle.id) {
			if (card.card.type != Model.CardType.Line) {
				guidance.SetActive (false);
				GameArchive.SetUseGuidance (card.card.type, true);
			} else {
				if (card.card.answerType != Model.AnswerType.Null) {
					guidance.Drop (answer.zone.rect.center, subject.zone.rect.center);
				}
			}
		}
	}

	private void OnRemoveAnswer(UICardRectToggle subject,UICardRectToggle answer)
	{
		// Only Line cards react to removal. Removing the guided pair hides the hint, and it is
		// recorded as used only when the card has an answer type.
		if (card.card.type == Model.CardType.Line) {
			if (guidanceSubject.toggle.id == subject.toggle.id && guidanceAnswer.toggle.id == answer.toggle.id) {
				guidance.SetActive (false);
				if (card.card.type == Model.CardType.Line && card.card.answerType != Model.AnswerType.Null) {
					GameArchive.SetUseGuidance (card.card.type, true);
				}
			}
		}
	}
}
