// Stand-in for NGUI's TweenRotation: tweens the object's local rotation (Euler angles).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localEulerAngles = from + (to - from) * factor;
	}
}
