namespace UnityEngine.UI
{
	/// <summary>
	/// A panel listing dataCount rows. The grid lays out and recycles the rows; each row it shows is
	/// filled by CellForRowAtIndex, which subclasses override. Set dataCount, then Reload.
	/// </summary>
	public class UITableView : UIPanel, ITableViewDataSource, ITableViewDelegate
	{
		public GridView gridView;

		public int dataCount { get; set; }

		protected override void Awake()
		{
			base.Awake ();
			gridView.SetDelegate (this).SetDataSource (this);
		}

		public void Reload()
		{
			gridView.Reload ();
		}

		/// <summary>
		/// Fills the rows shown again from the data. A changed dataCount reloads the table instead.
		/// </summary>
		public void Refresh()
		{
			if (dataCount != gridView.dataCount)
			{
				Reload ();
				return;
			}
			foreach (UITableViewCell cell in gridView.scroll.content.GetComponentsInChildren<UITableViewCell> ())
			{
				CellForRowAtIndex (this, cell, cell.index);
			}
		}

		public void OnValueChange(Vector2 pos)
		{
			gridView.OnValueChange (pos);
		}

		public int GetDataCount()
		{
			return dataCount;
		}

		public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index)
		{
			CellForRowAtIndex (this, (UITableViewCell)cell, index);
		}

		protected virtual void CellForRowAtIndex(UITableView tableView, UITableViewCell cell, int index)
		{
		}
	}
}
