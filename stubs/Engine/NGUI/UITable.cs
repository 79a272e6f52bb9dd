// Stand-in for NGUI's UITable: lays out its children in rows and columns sized by their widgets' bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	/// <summary>Children per row; 0 puts all in one row.</summary>
	public int columns;
	public Vector2 padding = Vector2.zero;
	public UIGrid.Sorting sorting = UIGrid.Sorting.None;
	public bool hideInactive = true;
	public bool repositionNow;

	/// <summary>The child transforms it lays out, in order.</summary>
	public List<Transform> children
	{
		get { return UIGrid.GetChildList(transform, hideInactive, sorting); }
	}

	public void Reposition()
	{
		repositionNow = false;
		var children = UIGrid.GetChildList(transform, hideInactive, sorting);
		int count = children.Count;
		if (count == 0)
			return;
		int cols = columns > 0 ? columns : count;
		int rows = (count + cols - 1) / cols;
		var bounds = new Bounds[count];
		var colWidth = new float[cols];
		var rowHeight = new float[rows];
		for (int i = 0; i < count; i++)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i]);
			Vector3 size = bounds[i].size;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < count; c++)
			{
				int i = r * cols + c;
				Transform t = children[i];
				t.localPosition = new Vector3(x + padding.x - bounds[i].min.x, -(y + padding.y) - bounds[i].max.y, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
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
