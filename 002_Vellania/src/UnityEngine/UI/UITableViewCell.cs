using System;

namespace UnityEngine.UI
{
	/// <summary>
	/// A row of a UITableView. index is the row it shows (the table's id for the cell); a click
	/// reports it through onClickCell. onInteraction is raised by rows whose buttons act on them.
	/// </summary>
	public class UITableViewCell : BaseTableViewCell
	{
		public Action<UITableViewCell> onInteraction;

		public int index
		{
			get { return id; }
		}
	}
}
