// Stand-in for NGUI's UIPanel: a clipping area for the widgets below it.
using UnityEngine;

public class UIPanel : UIRect
{
	public Vector2 clipOffset;

	public override float alpha { get; set; } = 1f;

	/// <summary>NGUI rebuilds its draw calls here; nothing is drawn in this stand-in.</summary>
	public void Refresh()
	{
	}
}
