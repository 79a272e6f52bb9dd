/*
 * Arranges the active children of this object in a single row or column, sized from each child's
 * widget bounds, and resizes the attached widget to fit them. Reposition empties the cached child
 * list, rebuilds it through the children property, and passes it to RepositionVariableSize, which
 * places each child and then shifts all of them for the pivot. Layout happens only in LateUpdate,
 * and LateUpdate disables the component afterwards, so each request from Start or repositionNow
 * gives one layout pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Scripts.Layout
{
	public class LayoutGroup : UIWidgetContainer
	{
		public enum LayoutDirection
		{
			Horizontal,
			Vertical
		}

		public enum Sorting
		{
			None,
			Alphabetic,
			Horizontal,
			Vertical,
			Custom
		}

		public enum Alignment
		{
			TopLeft,
			BottomRight,
			Middle
		}

		public delegate void OnReposition();

		public LayoutDirection layoutDirection = LayoutDirection.Horizontal;
		public Sorting sorting = Sorting.None;
		public bool ReverseSorting;
		public Alignment alignment = Alignment.Middle;
		public int gap;
		public UIWidget.Pivot pivot;
		public OnReposition onReposition;
		protected UIPanel mPanel;
		protected UIWidget mWidget;
		protected bool mInitDone;
		protected bool mReposition;
		protected List<Transform> mChildren = new List<Transform>();
		[HideInInspector, SerializeField]
		private bool sorted;

		/// <summary>
		/// Setting true flags a layout and re-enables the component so the next LateUpdate performs
		/// it; setting false does nothing.
		/// </summary>
		public bool repositionNow
		{
			set
			{
				if (value)
				{
					mReposition = true;
					enabled = true;
				}
			}
		}

		/// <summary>
		/// The list is rebuilt only when the cache is empty, so callers must clear mChildren first,
		/// as Reposition does, to see added, removed or reordered children; inactive children are
		/// skipped.
		/// </summary>
		public List<Transform> children
		{
			get
			{
				if (mChildren.Count == 0)
				{
					var t = transform;
					mChildren.Clear();
					for (int i = 0; i < t.childCount; ++i)
					{
						Transform child = t.GetChild(i);
						if (child && child.gameObject && NGUITools.GetActive(child.gameObject))
						{
							mChildren.Add(child);
						}
					}

					// Custom sorting, or None with the serialized sorted flag set, goes to the
					// overridable Sort. ReverseSorting applies only inside this branch, so with no
					// sorting the hierarchy order is kept and never reversed.
					if (sorting != Sorting.None || sorted)
					{
						if (sorting == Sorting.Alphabetic)
						{
							mChildren.Sort(UIGrid.SortByName);
						}
						else if (sorting == Sorting.Horizontal)
						{
							mChildren.Sort(UIGrid.SortHorizontal);
						}
						else if (sorting == Sorting.Vertical)
						{
							mChildren.Sort(UIGrid.SortVertical);
						}
						else
						{
							Sort(mChildren);
						}

						if (ReverseSorting)
						{
							mChildren.Reverse();
						}
					}
				}
				
				return mChildren;
			}
		}

		public void Clear()
		{
			List<GameObject> gameObjects = new List<GameObject>();

			// The objects are collected first because destroying them while enumerating the
			// transform would change the child list being walked.
			foreach (Transform child in transform)
			{
				gameObjects.Add(child.gameObject);
			}

			foreach (GameObject gameObject in gameObjects)
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}

			mChildren.Clear();
		}

		protected virtual void Sort(List<Transform> list)
		{
			list.Sort(UIGrid.SortByName);
		}
		
		protected void RepositionVariableSize(List<Transform> children)
		{
			float x = 0f;
			float y = 0f;
			float width = 0f;
			float height = 0f;
			int childrenCount = children.Count;
			Bounds[] bounds = new Bounds[childrenCount];
			
			// The first pass measures each child's bounds relative to this object, scaled by its
			// local scale. It adds sizes plus gaps along the layout direction and keeps the
			// largest cross size; e.g. horizontal widths 10, 20 and 30 with gap 5 sum to 75, and
			// removing the one extra gap leaves 70.
			for (int i = 0, imax = childrenCount; i < imax; ++i)
			{
				var child = children[i];
				Bounds childBounds = NGUIMath.CalculateRelativeWidgetBounds(child);
				Vector3 localScale = child.localScale;
                childBounds.min = Vector3.Scale(childBounds.min, localScale);
                childBounds.max = Vector3.Scale(childBounds.max, localScale);
				bounds[i].Encapsulate(childBounds);
				bounds[i] = childBounds;
				
				if (layoutDirection == LayoutDirection.Horizontal)
				{
					width += gap;
					width += bounds[i].size.x;
					height = System.Math.Max(bounds[i].size.y, height);
				} else
				{
					height += gap;
					height += bounds[i].size.y;
					width = System.Math.Max(bounds[i].size.x, width);
				}

			}

			if (layoutDirection == LayoutDirection.Horizontal)
			{
				width -= gap;
			}
			else
			{
				height -= gap;
			}

			if (mWidget != null)
			{
				mWidget.SetDimensions((int)width, (int)height);
				mWidget.pivot = pivot;
			}
			
			// In a row, each child's left edge lands at the running x, which then advances by its
			// width plus gap. In a column, each child's bottom edge goes to y minus the total
			// height, so the first child sits at the bottom and the last one ends at 0.
			for (int i = 0, imax = childrenCount; i < imax; ++i)
			{
				var child = children[i];
				var bound = bounds[i];
				
				Vector3 localPos = child.localPosition;
				
				if (layoutDirection == LayoutDirection.Horizontal)
				{
					localPos.x = (x + bound.extents.x) - bound.center.x;
					
					x += (bound.max.x - bound.min.x) + gap;
					
					// Middle centres the child in the band from -height to 0; the final branch
					// puts its bottom edge at -height.
					if (alignment == Alignment.Middle)
					{
						localPos.y = (((height - bound.size.y) / 2.0f + bound.extents.y - bound.center.y) - height);
					}
					else if (alignment == Alignment.TopLeft)
					{
						localPos.y = -bound.extents.y;
					}
					else
					{
						localPos.y = (bound.extents.y - bound.center.y) - height;
					}
				}
				else
				{
					localPos.y = (y + bound.extents.y - bound.center.y) - height;
					
					y += (bound.max.y - bound.min.y) + gap;
					
					if (alignment == Alignment.Middle)
					{
						localPos.x = (width - bound.size.x) / 2.0f + bound.extents.x - bound.center.x;
					}
					else if (alignment == Alignment.TopLeft)
					{
						localPos.x = bound.extents.x;
					}
					else
					{
						localPos.x = width - bound.extents.x;
					}
					
				}
				
				child.localPosition = localPos;
				
			}

			// Positions so far use a top-left origin. Any other pivot shifts every child by the
			// pivot's fraction of the size; e.g. an offset of 0.5, 0.5 moves the children left by
			// width/2 and up by height/2.
			if (pivot != UIWidget.Pivot.TopLeft)
			{
				Vector2 po = NGUIMath.GetPivotOffset(pivot);
				float fw, fh;
				
				if (layoutDirection == LayoutDirection.Horizontal)
				{
					fw = Mathf.Lerp(0f, width, po.x);
					fh = Mathf.Lerp(-height, 0f, po.y);
				}
				else
				{
					fw = Mathf.Lerp(0f, width, po.x);
					fh = Mathf.Lerp(-height, 0f, po.y);
				}

				for (int i = 0; i < childrenCount; ++i)
				{
					Transform t = children[i];

					Vector3 v = t.localPosition;
					v.x -= fw;
					v.y -= fh;
					t.localPosition = v;
				}
			}
		}

		[ContextMenu("Execute")]
		public virtual void Reposition()
		{
			// Before initialisation in play mode the request is only flagged, so Start and then
			// LateUpdate carry it out.
			if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
			{
				mReposition = true;
				return;
			}

			if (!mInitDone) Init();
			mReposition = false;
			mChildren.Clear();
			var childs = children;

			if (childs.Count > 0) RepositionVariableSize(childs);

			if (onReposition != null)
			{
				onReposition();
			}
		}
		protected virtual void Start()
		{
			Init();
			mReposition = true;
		}

		protected virtual void Init()
		{
			mInitDone = true;
			mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			mWidget = gameObject.GetComponent<UIWidget>();
		}

		protected virtual void LateUpdate()
		{
			if (mReposition)
			{
				Reposition();
			}

			enabled = false;
		}
	}
}
