/*
 * Exposes a GridView through UIView: reload it, optionally forcing content repositioning, and set
 * its delegate and data source in one chained call.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGridView : UIView 
{
	public GridView gridView;

	public void ReloadTableView()
	{
		gridView.Reload ();
	}

	public void ReloadTableView(bool isForceUpdatePosition)
	{
		gridView.Reload (isForceUpdatePosition);
	}

	public void SetDelegateAndDataSource(ITableViewDelegate viewDelegate, ITableViewDataSource dataSource)
	{
		gridView.SetDelegate(viewDelegate).SetDataSource(dataSource);
	}
}
