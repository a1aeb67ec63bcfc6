/*
 * Exposes the animalInfoView field as the view that the ViewController base uses.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 动物介绍 控制器
/// </summary>
public class UIAnimalIntroductionViewController : ViewController {
	public UIAnimalIntroductionView animalInfoView;

	public override UIView view {
		get { return animalInfoView; }
	}
}
