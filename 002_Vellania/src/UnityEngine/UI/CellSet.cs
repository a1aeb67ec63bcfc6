using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// The recycling state of one kind of child of a table view: the row count, how many children
	/// are kept, the first shown index, the children shown and those waiting to be reused.
	/// </summary>
	[System.Serializable]
	public class CellSet<T>
	{
		public int dataCount;
		public int cellCount;
		public int cellCountMainAxis;
		// -1 until the first update, so that the first update always fills the children.
		public int index = -1;
		public Vector2 startOffset;
		public List<T> list = new List<T> ();
		public Queue<T> freelQueue = new Queue<T> ();
	}
}
