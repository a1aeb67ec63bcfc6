using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A cell of a BaseTableView. The table sets id to the row the cell shows; a click reports that row.
	/// </summary>
	public class BaseTableViewCell : UIView
	{
		public UnityAction<int> onClickCell;

		public override void OnPointerClick(PointerEventData eventData)
		{
			base.OnPointerClick (eventData);
			if (onClickCell != null)
			{
				onClickCell (id);
			}
		}
	}
}
