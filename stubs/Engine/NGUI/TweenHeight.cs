// Stand-in for NGUI's TweenHeight: tweens the height of the object's widget.
using UnityEngine;

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		var widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}
