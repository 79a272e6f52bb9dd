// Stand-in for NGUI's UIPlayAnimation: a played animation ends on the next Update and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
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

	void Update()
	{
		if (!_playing)
			return;
		_playing = false;
		EventDelegate.Execute(onFinished);
	}
}
