using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// A scroll view that refreshes when its content is pulled past its start (header) or past its
	/// end (footer) by refreshDistance. The handler runs once; further pulls wait for RefreshFinish.
	/// </summary>
	public class UIPullToRefresh : ScrollRect
	{
		public enum RefreshResult
		{
			Succeed,
			Fail
		}

		public UnityAction onHeaderRefreshing;
		public UnityAction onFooterRefreshing;
		public bool enabledRefresh = true;
		public float refreshDistance = 100f;

		private bool isRefreshing;

		protected override void Awake()
		{
			base.Awake ();
			onValueChanged.AddListener (OnPull);
		}

		private void OnPull(Vector2 pos)
		{
			if (!enabledRefresh || isRefreshing)
			{
				return;
			}
			// How far the content is pulled past its start and past its end, on the scrolling axis.
			// The content is anchored at the top left, so pulling down or right gives a positive start.
			float start, end;
			if (vertical)
			{
				start = -content.anchoredPosition.y;
				end = content.anchoredPosition.y - Mathf.Max (0, content.rect.height - viewport.rect.height);
			}
			else
			{
				start = content.anchoredPosition.x;
				end = -content.anchoredPosition.x - Mathf.Max (0, content.rect.width - viewport.rect.width);
			}
			if (start >= refreshDistance && onHeaderRefreshing != null)
			{
				isRefreshing = true;
				onHeaderRefreshing ();
			}
			else if (end >= refreshDistance && onFooterRefreshing != null)
			{
				isRefreshing = true;
				onFooterRefreshing ();
			}
		}

		/// <summary>
		/// Ends the refresh, whatever its result, so that the next pull refreshes again.
		/// </summary>
		public void RefreshFinish(RefreshResult result)
		{
			isRefreshing = false;
		}
	}
}
