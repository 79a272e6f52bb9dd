// Stand-in for NGUI's UIScrollView: its scroll bars; dragging has no effect headless.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	public void Press(bool pressed)
	{
	}

	public void Drag()
	{
	}

	public void UpdateScrollbars()
	{
	}
}
