/*
 * Shows the result of a finished level. SubmitResult clears the score and sends the answer through
 * one ActionSubmitAnswer, created lazily and reused. OnSubmitResult stores the reply. For a normal
 * game it fills in points, stars and animals, and for a PK game it only passes the result to
 * onSubmitResult. When the level has several answers, the panel stays closed and btn_ok is offered
 * to bring it back.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Model;

public class UIPanelWin : UIPanel
{
	public Text txt_level;

	public GameObject panel_backTitle;
	public Button btn_backAiShangXue;

	public GameObject content;

	public Image img_rate1;
	public Image img_rate2;
	public Image img_rate3;

	public Button btn_close;
	public Button btn_replay;
	public Button btn_share;
	public Button btn_next;

	public Button btn_ok;

	public Text txt_point;

	public GameObject panel_animal;

	public Text txt_animal;
	public Button btn_saveAnimal;

	/// <summary>
	/// Show treats point &gt; 0 as the sign that a server result has already arrived.
	/// </summary>
	public ScoreData scoreData = new ScoreData();

	public Action onClickShowMutilAnswer;
	public Action<bool, ScoreData, PKInfo, PKPrizeItem[]> onSubmitResult;

	public MonsterManager monsterManager;

	private PKInfo pkInfo;
	private PKPrizeItem[] pkWinerPrizeList;
	private bool isMutilAnswer = false;
	private ActionSubmitAnswer action_submitAnswer;

	/// <summary>
	/// Must be called before results appear, because btn_ok is wired here to reopen the panel
	/// through Show.
	/// </summary>
	public void InitButton()
	{
		btn_saveAnimal.onClick.AddListener (OnClickSaveAnimal);
		btn_ok.onClick.AddListener (Show);
		btn_ok.SetActive (false);
	}

	public void SubmitResult(int cardNumber, int cardId, float useTime, bool isMutilAnswer, int pkId, string homeworkId)
	{
		content.SetActive (false);
		scoreData.animalNum = 0;
		scoreData.point = 0;
		scoreData.rate = 0;
		txt_level.text = string.Format ("Level {0}", cardNumber);
		this.isMutilAnswer = isMutilAnswer;
		RequestSubmitAnswer (cardId, useTime, pkId, homeworkId);
		if (isMutilAnswer) {
			PublicUIManager.instance.ShowAlert (string.Empty, "还有其他答案等你发现！", true, false, OnClickShowMutilAnswer, null, "查看", "取消");
		} else if (!action_submitAnswer.isPK) {
			Show ();
		}
	}

	private void RequestSubmitAnswer(int cardId, float useTime, int pkId, string homeworkId)
	{
		// The handlers are attached only on first use, and later calls just replace the
		// parameters.
		if (action_submitAnswer == null) {
			action_submitAnswer = new ActionSubmitAnswer ();
			action_submitAnswer.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
			action_submitAnswer.onNotLogin = PublicUIManager.instance.OnNotLogin;
			action_submitAnswer.onError = OnAcionError;
			action_submitAnswer.onReceive = OnSubmitResult;
		}
		action_submitAnswer.SetParameter (cardId, useTime, pkId, homeworkId);
		ReSubmit ();
	}

	private void OnSubmitResult(ScoreData data, PKInfo pkInfo, PKPrizeItem[] pkWinerPrizeList)
	{
		PublicUIManager.instance.CloseLoading ();
		this.pkInfo = pkInfo;
		this.pkWinerPrizeList = pkWinerPrizeList;
		scoreData = data;
		if (!action_submitAnswer.isPK) {
			content.SetActive (true);
			if (!panel_backTitle.activeSelf) {
				btn_close.SetActive (true);
			}
			txt_point.text = data.point.ToString ();
			if (data.animalNum > 0) {
				panel_animal.SetActive (true);
				txt_animal.text = string.Format ("x {0}", data.animalNum);
			} else {
				panel_animal.SetActive (false);
			}
			// The server rate is forced into 1..3, so at least one star is lit. Stars above the
			// rate are switched off first.
			data.rate = Mathf.Clamp (data.rate, 1, 3);
			img_rate2.enabled = false;
			img_rate3.enabled = false;
			switch (data.rate) {
			case 1:
				img_rate1.enabled = true;
				break;
			case 2:
				img_rate1.enabled = true;
				img_rate2.enabled = true;
				break;
			case 3:
				img_rate1.enabled = true;
				img_rate2.enabled = true;
				img_rate3.enabled = true;
				break;
			}
		}
		// In multi-answer mode the callback is held back once and the flag is cleared. When the
		// player presses btn_ok, Show sees point > 0 and calls this method again, which now
		// forwards the result.
		if (onSubmitResult != null && !isMutilAnswer) {
			onSubmitResult (action_submitAnswer.isPK, data, pkInfo, pkWinerPrizeList);
		}
		if (isMutilAnswer) {
			isMutilAnswer = false;
		}
	}

	private void OnAcionError(string title, string msg)
	{
		PublicUIManager.instance.CloseLoading ();
		// The alert passes ReSubmit as a callback, which resends the same stored parameters.
		PublicUIManager.instance.ShowAlert (title, msg, true, false, ReSubmit, null, "确定", "取消");
	}

	private void ReSubmit()
	{
		if (action_submitAnswer != null) {
			// The spinner is shown only for PK games. A normal game shows the panel without a
			// spinner.
			if (action_submitAnswer.isPK) {
				PublicUIManager.instance.ShowLoading ();
			}
			action_submitAnswer.Run ();
		}
	}

	private void OnClickSaveAnimal()
	{
		LevelManager.GotoPage (LevelPage.SaveAnimal);
	}

	/// <summary>
	/// Hides the result and shows btn_ok, so the player can look for other answers and then reopen
	/// the panel.
	/// </summary>
	private void OnClickShowMutilAnswer()
	{
		Close ();
		btn_ok.gameObject.SetActive (true);
		if (onClickShowMutilAnswer != null) {
			onClickShowMutilAnswer ();
		}
	}

	#region implemented abstract members of UIPanel

	public override void Close ()
	{
		content.SetActive (false);
		base.Close ();
	}

	public override void Show ()
	{
		btn_ok.gameObject.SetActive (false);
		// This needs action_submitAnswer, so SubmitResult must have run at least once before Show.
		if (!action_submitAnswer.isPK) {
			base.Show();
			monsterManager.LoadMonster (GameData.GetMonster ());
			if (scoreData.point > 0) {
				OnSubmitResult (scoreData, pkInfo, pkWinerPrizeList);
			}
		} else if (scoreData.point > 0 && onSubmitResult != null) {
			onSubmitResult (action_submitAnswer.isPK, scoreData, pkInfo, pkWinerPrizeList);
		}
	}

	#endregion

	public void ShowBackAiShangXue(bool isShow)
	{
		panel_backTitle.SetActive (isShow);
		// The close button is hidden on every call, whatever isShow is.
		btn_close.SetActive (false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		// Clears the action's handlers so a late reply does not call into this destroyed panel.
		if (action_submitAnswer != null) {
			action_submitAnswer.RemoveAllAction ();
		}
	}
}
