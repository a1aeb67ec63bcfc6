using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// A toggle group over the UIToggleGraphics below it: they join it when it wakes, so one is on at
	/// a time.
	/// </summary>
	public class UIBaseToggleGroup : ToggleGroup
	{
		protected override void Awake()
		{
			base.Awake ();
			foreach (UIToggleGraphics toggle in GetToggleList ())
			{
				toggle.group = this;
			}
		}

		/// <summary>
		/// The toggles below the group, in hierarchy order.
		/// </summary>
		public List<UIToggleGraphics> GetToggleList()
		{
			return new List<UIToggleGraphics> (GetComponentsInChildren<UIToggleGraphics> (true));
		}
	}
}
