using UnityEngine;

/// <summary>
/// A playing animation of AnimationRepository: steps through its frames, looping, as time
/// advances.
/// </summary>
public class AnimationSetInstance
{
	/// <summary>
	/// Frames shown per second.
	/// </summary>
	private const float FramesPerSecond = 12f;

	private readonly SetAnimationFrame[] _frames;
	private float _time;

	public AnimationSetInstance( SetAnimationFrame[] frames )
	{
		_frames = frames;
	}

	/// <summary>
	/// The sprite of the current frame; null for a set without frames.
	/// </summary>
	public Sprite Sprite
	{
		get { return _frames.Length == 0 ? null : _frames[(int)( _time * FramesPerSecond ) % _frames.Length].Sprite; }
	}

	public void Advance( float deltaTime )
	{
		_time += deltaTime;
	}
}
