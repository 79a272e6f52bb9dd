// Stand-in for NGUI's UIRect: base of widgets and panels, with anchor points and alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	/// <summary>Clears the anchor targets.</summary>
	public void ResetAnchors()
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = null;
	}

	/// <summary>NGUI updates its anchors here; nothing is laid out by anchors in this stand-in.</summary>
	public void Update()
	{
	}
}
