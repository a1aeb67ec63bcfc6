namespace UnityEngine.UI
{
	/// <summary>
	/// A spacer between the cells of a table view: the gap, the extra space at both ends, whether a
	/// spacer goes before the first and after the last cell, and the view shown in the gap.
	/// </summary>
	[System.Serializable]
	public class SpaceGameObject
	{
		public float value;
		public float beginSpacing;
		public float endSpacing;
		public bool isAddToBegin;
		public bool isAddToEnd;
		public UIView prefab;
	}
}
