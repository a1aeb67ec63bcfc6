using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解救动物首页 控制器: loads the saved count and the rescue chances (/Animal/GetAnimalNum) and
/// keeps them as animals are saved.
/// </summary>
public class UIAnimalFirstViewController : ViewController {
	public AnimalsAPI animalsAPI;
	public UIAnimalFirstView firstView;
	/// <summary>
	/// 获取到解救数和解救机会数后调用
	/// </summary>
	public Action<int, int> onLoadAnimalNum;
	public int saved;
	public int waitSave;

	public override UIView view {
		get { return firstView; }
	}

	/// <summary>
	/// The month is sent as "0" only for the WaitSaveAnimal action, as the save request does.
	/// </summary>
	protected override void Start() {
		base.Start();
		string month = GameData.vellaniaAction == Vellania.VellaniaAction.WaitSaveAnimal ? "0" : string.Empty;
		animalsAPI.RequestAnimalNum(month, OnActionAnimalNum);
	}

	void OnActionAnimalNum(int saved, int waitSave) {
		this.saved = saved;
		this.waitSave = waitSave;
		GameData.unreadCount.animalCount = waitSave;
		firstView.SetAnimalNum(saved, waitSave);
		if (onLoadAnimalNum != null) {
			onLoadAnimalNum(saved, waitSave);
		}
	}

	/// <summary>
	/// A save uses one chance; the shared count is updated before the lists read it.
	/// </summary>
	public void DidSavedAnimal() {
		saved++;
		waitSave--;
		GameData.unreadCount.animalCount = waitSave;
		firstView.SetAnimalNum(saved, waitSave);
	}
}
