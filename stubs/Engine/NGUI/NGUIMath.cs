// Stand-in for NGUI's NGUIMath: pivot offsets and widget bounds.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>Where the pivot sits in the widget: (0,0) bottom-left to (1,1) top-right.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		float x = pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft ? 0f
			: pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom ? 0.5f : 1f;
		float y = pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight ? 0f
			: pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right ? 0.5f : 1f;
		return new Vector2(x, y);
	}

	/// <summary>The bounds of every active widget at or below relativeTo, in relativeTo's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
	{
		bool any = false;
		var bounds = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in relativeTo.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled)
				continue;
			Vector2 offset = GetPivotOffset(w.pivot);
			float x0 = -offset.x * w.width;
			float y0 = -offset.y * w.height;
			Vector3 a = ToLocal(w.transform, relativeTo, new Vector3(x0, y0, 0f));
			Vector3 b = ToLocal(w.transform, relativeTo, new Vector3(x0 + w.width, y0 + w.height, 0f));
			var wb = new Bounds(a, Vector3.zero);
			wb.Encapsulate(b);
			if (any)
				bounds.Encapsulate(wb);
			else
				bounds = wb;
			any = true;
		}
		return bounds;
	}

	/// <summary>A point of from's local space in the local space of its ancestor to.</summary>
	static Vector3 ToLocal(Transform from, Transform to, Vector3 p)
	{
		for (Transform t = from; t != null && t != to; t = t.parent)
			p = t.localRotation * Vector3.Scale(p, t.localScale) + t.localPosition;
		return p;
	}
}
