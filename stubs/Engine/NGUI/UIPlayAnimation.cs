// Stand-in for NGUI's UIPlayAnimation: a played animation ends on the next Update and runs onFinished.
// With the trigger OnClick (NGUI's default) a click on its object plays it forward.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
	public Trigger trigger = Trigger.OnClick;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool _playing;

	public void Play(bool forward)
	{
		Play(forward, false);
	}

	public void Play(bool forward, bool onlyIfDifferent)
	{
		_playing = true;
		enabled = true;
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Play(true);
	}

	void Update()
	{
		if (!_playing)
			return;
		_playing = false;
		EventDelegate.Execute(onFinished);
	}
}
