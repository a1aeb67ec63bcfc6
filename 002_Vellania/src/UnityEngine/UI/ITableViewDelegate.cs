namespace UnityEngine.UI
{
	/// <summary>
	/// Fills a cell with the data of the row the table view gives it.
	/// </summary>
	public interface ITableViewDelegate
	{
		void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index);
	}
}
