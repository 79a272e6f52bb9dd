// Stand-in for NGUI's UIToggle: a checkbox state; a click turns it over.
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public bool value { get; set; }

	void OnClick()
	{
		value = !value;
	}
}
