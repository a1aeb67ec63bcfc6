/*
 * Coordinates three animal panels: an info page with saved and waiting counts, a list of animals
 * waiting to be saved, and a list of saved ones. Start wires the info page's buttons and its count
 * callback to this manager. It also links the saving view to the info page and to the saved
 * panel's detail view, and routes the shared escape event here. Escape closes the innermost open
 * view, and only when no list panel is open does it leave the scene. A list panel opens only when
 * its count is above zero; otherwise an alert is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIAnimalsManager : ViewController {

	public UIAnimalFirstViewController panel_animalInfo;
	public UIWaitSaveAnimalsViewController panel_waitAnimals;
	public UISavedAnimalsViewController panel_savedAnimals;

	protected override void Start ()
	{
		base.Start ();
		PublicUIManager.instance.onClickEscape += OnClickEscape;

		panel_animalInfo.firstView.btn_back.onClick.AddListener (OnClickEscape);
		panel_animalInfo.firstView.btn_saved.onClick.AddListener (OnClickSavedAnimal);
		panel_animalInfo.firstView.btn_waitSave.onClick.AddListener (OnClickWaitSaveAnimal);
		panel_animalInfo.onLoadAnimalNum = OnLoadAnimalNum;
		panel_waitAnimals.waitSaveView.btn_gotoSaved.onClick.AddListener (OnClickSavedAnimal);
		// After an animal is saved the info page is told, and details shown from the saving view
		// are written into the saved panel's detail view.
		panel_waitAnimals.savingViewController.didSavedAnimal += panel_animalInfo.DidSavedAnimal;
		panel_waitAnimals.savingViewController.showAnimalDetails += panel_savedAnimals.animalInfoViewController.animalInfoView.SetInfo;
	}

	private void OnClickEscape ()
	{
		// The checks follow the close order: a nested saving or detail view closes before its
		// panel, and a panel closes before the scene is left.
		if (panel_waitAnimals.view.activeSelf) {
			if (panel_waitAnimals.savingViewController.view.activeSelf) {
				panel_waitAnimals.savingViewController.view.Hide ();
			} else {
				panel_waitAnimals.view.Hide ();
			}
		} else if (panel_savedAnimals.view.activeSelf) {
			if (panel_savedAnimals.animalInfoViewController.view.activeSelf) {
				panel_savedAnimals.animalInfoViewController.view.Hide ();
			} else {
				panel_savedAnimals.view.Hide ();
			}
		} else {
			// Returns to the new-year event while the game is in the wait-save-animal action,
			// otherwise to the start menu.
			if (GameData.vellaniaAction == Vellania.VellaniaAction.WaitSaveAnimal) {
				LevelManager.BackToNewYearEvent ();
			} else {
				LevelManager.GotoStartMenu ();
			}
		}
	}

	void OnClickSavedAnimal ()
	{
		Debug.Log ("OnClickSavedAnimal:" + panel_animalInfo.saved);
		// The count comes from the info page; with zero saved animals the saved panel is not
		// opened.
		if (panel_animalInfo.saved > 0) {
			panel_waitAnimals.view.SetActive (false);
			panel_savedAnimals.view.SetActive (true);
		} else {
			PublicUIManager.instance.ShowAlert (string.Empty, "你还没有解救的动物. \n需要先去解救动物哦！");
		}
	}

	void OnClickWaitSaveAnimal ()
	{
		Debug.Log ("OnClickWaitSaveAnimal:" + panel_animalInfo.waitSave);
		if (panel_animalInfo.waitSave > 0) {
			panel_savedAnimals.view.SetActive (false);
			panel_waitAnimals.view.SetActive (true);
			panel_waitAnimals.waitSaveView.UpdateTitle (panel_animalInfo.waitSave);
		} else {
			PublicUIManager.instance.ShowAlert (string.Empty, "你还没有解救动物的机会哦. \n可以通过\n答题, 抽奖, 签到\n获得解救动物的机会. ");
		}
	}

	/// <summary>
	/// When arriving from the new-year page, opens the relevant panel once, then sets the page to
	/// None (the default page) so later loads do not repeat it.
	/// </summary>
	void OnLoadAnimalNum (int saved, int waitSave)
	{
		if (LevelManager.page == LevelPage.NewYear) {
			LevelManager.page = LevelPage.None;
			// Waiting animals take priority. With any waiting, the wait list opens; otherwise the
			// saved list opens, which itself alerts when nothing is saved.
			if (waitSave > 0) {
				OnClickWaitSaveAnimal ();
				PublicUIManager.instance.ShowAlert ("任务提示", "选择想要解救的动物，解救动物后，记得分享给好友哦");
			} else {
				OnClickSavedAnimal ();
				PublicUIManager.instance.ShowAlert ("任务提示", "选择已解救的动物，点击动物介绍，分享给好友吧");
			}
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// Removes the handler added in Start, so the shared escape event no longer calls into this
		// destroyed manager.
		PublicUIManager.instance.onClickEscape -= OnClickEscape;
	}
}
