/*
 * Abstract base for scrolling lists that reuse cell objects inside a ScrollRect; subclasses decide
 * content size, cell count, placement and scroll response. Reload reads the count from the data
 * source, 0 without one, then calls OnValueChange at the zero position. UpdateOrCreateCell takes a
 * recycled cell or instantiates cellPrefab under the content, sets its id to the row, places it
 * and lets the delegate fill it. Property changes and resizes mark the content for a layout
 * rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public abstract class BaseTableView:UIView
	{
		public ScrollRect scroll;

		[SerializeField]
		protected RectOffset m_Padding = new RectOffset ();
		/// <summary>
		/// Shared cell state: active cells in list, recycled cells in freelQueue, plus index and
		/// dataCount.
		/// </summary>
		protected CellSet<BaseTableViewCell> cellSet = new CellSet<BaseTableViewCell> ();
		[SerializeField]
		protected Vector2 m_CellSize = new Vector2 (100.0f, 100.0f);

		/// <summary>
		/// Marks the position, anchors, size and pivot of created cells as driven by this view.
		/// </summary>
		protected DrivenRectTransformTracker m_Tracker;

		protected bool isForceUpdatePosition = true;

		protected BaseTableView()
		{
			if (m_Padding == null) 
			{
				m_Padding = new RectOffset ();
			}
			if (cellSet == null) 
			{
				cellSet = new CellSet<BaseTableViewCell> ();
			}
			cellSet.dataCount = 0;
		}

		public RectOffset padding
		{
			get { return m_Padding; }
			set { SetProperty(ref m_Padding , value); }
		}

		/// <summary>
		/// Only Reload assigns this, and each assignment recalculates content size and cell count.
		/// </summary>
		public int dataCount
		{
			get { return cellSet.dataCount; }
			private set 
			{ 
				cellSet.dataCount = value;
				CalculateContentSize ();
				CalculateCellCount ();
			}
		}

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { SetProperty (ref m_CellSize, value); }
		}

		protected override void Awake () 
		{
			base.Awake ();
			// Every scroll movement calls OnValueChange with the normalized scroll position.
			scroll.onValueChanged.AddListener (OnValueChange);
		}

		protected override void OnEnable () 
		{
			base.OnEnable();
			SetDirty ();
		}

		protected override void OnDisable ()
		{
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable ();
		}

		protected override void OnDidApplyAnimationProperties ()
		{ 
			SetDirty (); 
		}

		public BaseTableView SetDelegate(ITableViewDelegate tableViewDelegate)
		{
			this.tableViewDelegate = tableViewDelegate;
			return this;
		}

		private ITableViewDelegate tableViewDelegate;

		public BaseTableView SetDataSource(ITableViewDataSource dataSource)
		{
			this.dataSource = dataSource;
			return this;
		}

		private ITableViewDataSource dataSource;

		private int GetDataCount()
		{
			if (dataSource != null) 
			{
				return dataSource.GetDataCount ();
			}
			return 0;
		}
		
		public abstract void OnValueChange (Vector2 pos);

		/// <summary>
		/// Axis 0 measures from the parent's left edge, axis 1 from its top; e.g. axis 1 and pos
		/// 120 puts the top edge 120 units below the parent's top, keeping the current height.
		/// </summary>
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
		{
			if (rect == null)
				return;

			rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, rect.sizeDelta[axis]);
		}

		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos,float size)
		{
			if (rect == null)
				return;
			rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
		}

		private bool isRootLayoutGroup
		{
			get 
			{
				Transform parent = transform.parent;
				if (parent == null)
					return true;
				return transform.parent.GetComponent(typeof(ILayoutGroup)) == null;
			}
		}

		protected override void OnRectTransformDimensionsChange ()
		{
			base.OnRectTransformDimensionsChange ();
			if (isRootLayoutGroup) 
			{
				SetDirty ();
			}
		}

		protected virtual void OnTransformChildrenChanged()
		{
			SetDirty ();
		}

		protected void SetProperty<T>(ref T currentValue, T newValue)
		{
			// Equal or both-null values do nothing, so setting cellSize to its current value
			// triggers no rebuild.
			if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
				return;
			currentValue = newValue;
			SetDirty();
		}

		protected void SetDirty() 
		{
			if (!IsActive() || scroll == null || scroll.content == null) 
			{
				return;
			}

			// While a layout rebuild is running, the mark is deferred one frame through
			// DelayedSetDirty instead of being made at once.
			if (!CanvasUpdateRegistry.IsRebuildingLayout())
			{
				LayoutRebuilder.MarkLayoutForRebuild(scroll.content);
			}
			else
			{
				StartCoroutine(DelayedSetDirty(scroll.content));
			}
		}

		protected IEnumerator DelayedSetDirty(RectTransform rectTransform)
		{
			yield return null;
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}

		/// <summary>
		/// Order matters: cellSet.index is reset, the count is read and sizes recalculated, and
		/// only then are cells laid out for the new data.
		/// </summary>
		public void Reload()
		{
			cellSet.index = -1;
			dataCount = GetDataCount();
			OnValueChange (Vector2.zero);
		}

		public void Reload(bool isForceUpdatePosition)
		{
			// true places the content again by its alignment, as on the first load.
			this.isForceUpdatePosition = isForceUpdatePosition;
			Reload ();
		}


		public BaseTableViewCell cellPrefab;

		protected abstract void CalculateContentSize ();
		protected abstract void CalculateCellCount ();

		/// <summary>
		/// Parents the copy without keeping its world position and gives it the parent's layer;
		/// without a parent the copy stays loose and untracked.
		/// </summary>
		protected T CreateChild<T>(Transform parent,T prefab)where T:Component
		{
			T item = UnityEngine.Object.Instantiate(prefab);
			if(item != null && parent != null)
			{
				Transform t = item.transform;
				t.SetParent(parent,false);
				item.gameObject.layer = parent.gameObject.layer;
				m_Tracker.Add(this, (RectTransform)item.transform, DrivenTransformProperties.AnchoredPositionX |
					DrivenTransformProperties.AnchoredPositionY | 
					DrivenTransformProperties.AnchorMaxX | DrivenTransformProperties.AnchorMaxY |
					DrivenTransformProperties.AnchorMinX | DrivenTransformProperties.AnchorMinY |
					DrivenTransformProperties.SizeDeltaX | DrivenTransformProperties.SizeDeltaY |
					DrivenTransformProperties.PivotX | DrivenTransformProperties.PivotY);
			}
			return item;
		}

		/// <summary>
		/// Each call adds one cell to cellSet.list; placement happens before the delegate fills it.
		/// </summary>
		protected void UpdateOrCreateCell(int index)
		{
			BaseTableViewCell cell;
			if (cellSet.freelQueue.Count > 0) 
			{
				cell = cellSet.freelQueue.Dequeue ();
				cell.SetActive (true);
			} 
			else 
			{
				cell = CreateChild (scroll.content, cellPrefab);
			}
			cell.id = index;
			// Index 7 becomes TableViewCell07; three-digit indexes keep all digits.
			cell.gameObject.name = string.Format ("TableViewCell{0}",index.ToString("D2"));
			cellSet.list.Add (cell);
			SetCellAlongAxis (cell);
			// The delegate fills the cell with the data of its row.
			if (tableViewDelegate != null)
			{
				tableViewDelegate.GetCellAtIndex (this, cell, index);
			}
		}

		protected abstract void SetCellAlongAxis (BaseTableViewCell cell);

		/// <summary>
		/// Returns null when there are no active cells.
		/// </summary>
		public BaseTableViewCell GetFirstItem() 
		{
	        if(cellSet.list != null && cellSet.list.Count > 0)
	            return cellSet.list[0];
	        return null;
		}
	}
}
