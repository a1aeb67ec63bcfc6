namespace UnityEngine.UI
{
	/// <summary>
	/// A toggle whose graphics follow isOn: UpdateGraphics runs when it is enabled and each time its
	/// value changes. Subclasses override UpdateGraphics to switch their own graphics.
	/// </summary>
	public class ToggleGraphics : Toggle
	{
		protected override void Awake()
		{
			base.Awake ();
			onValueChanged.AddListener (OnToggleValueChanged);
		}

		protected override void OnEnable()
		{
			base.OnEnable ();
			UpdateGraphics ();
		}

		private void OnToggleValueChanged(bool isOn)
		{
			UpdateGraphics ();
		}

		protected virtual void UpdateGraphics()
		{
		}
	}
}
