// Stand-in for NGUI's UIProgressBar: a 0..1 value with its background widget.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public UIWidget backgroundWidget;

	float _value = 1f;

	public float value
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}
}
