using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// A toggle of a UIBaseToggleGroup. Its listeners get the new value together with the level the
	/// toggle stands for, which is its id.
	/// </summary>
	public class UIToggleGraphics : ToggleGraphics
	{
		[System.Serializable]
		public class ToggleLevelEvent : UnityEvent<bool, int> { }

		private ToggleLevelEvent m_OnValueChangedLevel = new ToggleLevelEvent ();

		public new ToggleLevelEvent onValueChanged
		{
			get { return m_OnValueChangedLevel; }
		}

		protected override void Awake()
		{
			base.Awake ();
			base.onValueChanged.AddListener (OnLevelValueChanged);
		}

		private void OnLevelValueChanged(bool isOn)
		{
			m_OnValueChangedLevel.Invoke (isOn, id);
		}
	}
}
