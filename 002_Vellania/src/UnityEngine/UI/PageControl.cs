namespace UnityEngine.UI
{
	/// <summary>
	/// The page flags under the card and goods grids. UIPageFlagManager does the work; the callers
	/// name its current page and its flags' group currentPage and flagGroup.
	/// </summary>
	public class PageControl : UIPageFlagManager
	{
		public int currentPage
		{
			get { return pageIndex; }
		}

		public ToggleGroup flagGroup
		{
			get { return toggleGroup; }
		}

		public void Hide()
		{
			SetActive(false);
		}
	}
}
