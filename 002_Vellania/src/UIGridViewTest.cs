/*
 * Test data source for a GridView driven by pull-to-refresh. Awake registers this object and both
 * refresh handlers. After two seconds, a header refresh replaces data with six entries while a
 * footer refresh appends six; both then reload the grid, which reads data.Count through
 * GetDataCount, and report success to the refresh control.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGridViewTest : MonoBehaviour ,ITableViewDataSource
{
	public GridView gridView;
	public UIPullToRefresh refresh;
	public List<int> data;

	protected void Awake () 
	{
		gridView.SetDataSource (this);
		refresh.onHeaderRefreshing = OnHeaderRefreshing;
		refresh.onFooterRefreshing = OnFooterRefreshing;
	}

	public int GetDataCount()
	{
		return data.Count;
	}

	private void OnHeaderRefreshing()
	{
		StartCoroutine (HeaderRefreshing ());
	}

	IEnumerator HeaderRefreshing()
	{
		yield return new WaitForSeconds (2.0f);
		data.Clear ();
		data.Add (1);
		data.Add (1);
		data.Add (1);
		data.Add (1);
		data.Add (1);
		data.Add (1);
		gridView.Reload ();
		refresh.RefreshFinish (UIPullToRefresh.RefreshResult.Succeed);
	}

	private void OnFooterRefreshing()
	{
		StartCoroutine (FooterRefreshing ());
	}

	IEnumerator FooterRefreshing()
	{
		yield return new WaitForSeconds (2.0f);
		data.Add (1);
		data.Add (1);
		data.Add (1);
		data.Add (1);
		data.Add (1);
		data.Add (1);
		gridView.Reload ();
		refresh.RefreshFinish (UIPullToRefresh.RefreshResult.Succeed);
	}
}
