// Stand-in for NGUI's TweenWidth: tweens the width of the object's widget.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		var widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}
