using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// One page of a paged grid, itself a cell of the table: it shows itemCount of its maxCount item
	/// views. An item's id is its index in the whole data (page id * maxCount + slot); onInitItem
	/// fills it.
	/// </summary>
	public class GridPageView : BaseTableViewCell
	{
		public UIView itemPrefab;
		public int maxCount;
		public int itemCount;
		public Action<GridPageView, UIView> onInitItem;

		private List<UIView> items = new List<UIView> ();

		public void Refresh()
		{
			// Item views are made when first needed and then kept; those past itemCount are hidden.
			while (items.Count < maxCount)
			{
				UIView item = Instantiate (itemPrefab);
				item.transform.SetParent (transform, false);
				items.Add (item);
			}
			for (int i = 0; i < items.Count; i++)
			{
				bool isShown = i < itemCount && i < maxCount;
				items[i].SetActive (isShown);
				if (isShown)
				{
					items[i].id = id * maxCount + i;
					if (onInitItem != null)
					{
						onInitItem (this, items[i]);
					}
				}
			}
		}
	}
}
