// Stand-in for NGUI's UIGrid: lays out its children in fixed-size cells, in hierarchy (or sorted) order.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places children in fixed cells from the origin, going right then down, or down then right for
/// Vertical, keeping each child's z, and starts a new line after maxPerLine children when it is
/// positive; Reposition runs at Start and whenever repositionNow is set.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	public static int SortByName(Transform a, Transform b)
	{
		return string.CompareOrdinal(a.name, b.name);
	}

	public static int SortHorizontal(Transform a, Transform b)
	{
		return a.localPosition.x.CompareTo(b.localPosition.x);
	}

	public static int SortVertical(Transform a, Transform b)
	{
		return b.localPosition.y.CompareTo(a.localPosition.y);
	}

	/// <summary>Children to lay out: active ones (all when hideInactive is off), sorted as set.</summary>
	internal static List<Transform> GetChildList(Transform parent, bool hideInactive, Sorting sorting)
	{
		var list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		}
		if (sorting == Sorting.Alphabetic)
			list.Sort(SortByName);
		else if (sorting == Sorting.Horizontal)
			list.Sort(SortHorizontal);
		else if (sorting == Sorting.Vertical)
			list.Sort(SortVertical);
		return list;
	}

	/// <summary>
	/// Unlike NGUI's UIGrid, no pivot offset, smooth animation or onReposition callback applies
	/// here.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		int x = 0;
		int y = 0;
		foreach (Transform t in GetChildList(transform, hideInactive, sorting))
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
			Reposition();
	}
}
