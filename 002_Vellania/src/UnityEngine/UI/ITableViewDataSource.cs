namespace UnityEngine.UI
{
	/// <summary>
	/// Tells a table view how many rows it has.
	/// </summary>
	public interface ITableViewDataSource
	{
		int GetDataCount();
	}
}
