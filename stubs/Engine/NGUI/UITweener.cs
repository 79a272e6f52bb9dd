// Stand-in for NGUI's UITweener: a played tween jumps to its end on its next Update, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool _forward = true;
	bool _playing;
	float _factor;

	public void AddOnFinished(EventDelegate.Callback callback)
	{
		onFinished.Add(new EventDelegate(callback));
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		_forward = forward;
		_playing = true;
		enabled = true;
	}

	/// <summary>Plays back from where it stands: reverse after a forward end, forward otherwise.</summary>
	public void Toggle()
	{
		Play(_factor <= 0f);
	}

	public void ResetToBeginning()
	{
		Sample(_forward ? 0f : 1f, false);
	}

	/// <summary>Sets the animated value at this point of the tween (0 start, 1 end).</summary>
	public void Sample(float factor, bool isFinished)
	{
		_factor = Mathf.Clamp01(factor);
		OnUpdate(_factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	void Update()
	{
		if (!_playing)
			return;
		_playing = false;
		Sample(_forward ? 1f : 0f, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
}
