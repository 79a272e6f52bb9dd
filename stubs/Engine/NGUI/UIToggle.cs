// Stand-in for NGUI's UIToggle: a checkbox state.
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public bool value { get; set; }
}
