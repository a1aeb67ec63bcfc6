/*
 * Toggle graphics that also turn a text outline and shadow on while the toggle is on and off while
 * it is off; either may be unset.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class UIToggleText : ToggleGraphics 
	{
		public Outline textOutline;
		public Shadow textShadow;

		protected override void UpdateGraphics()
		{
			base.UpdateGraphics ();
			if (textShadow != null)
			{
				textShadow.enabled = isOn;
			}
			if (textOutline != null) 
			{
				textOutline.enabled = isOn;
			}
		}
	}
}
