/*
 * Adapts a legacy Animation component found in the children to the animator interface. The
 * direction setter turns that component's transform to face the given vector. Play starts a clip
 * only when it is not already playing, so repeated calls leave it running.
 */
using GalsaNia.Quatatia.Park;
using UnityEngine;

public class LegacyAnimator : MonoBehaviour, IAnimator
{
	private Animation _animator;
	private Vector3 _direction;

	void Start()
	{
	}

	void Update()
	{
	}

	private Animation Animation
	{
		get
		{
			if (_animator == null)
			{
				_animator = transform.GetComponentInChildren<Animation>();
			}
			return _animator;
		}
	}

	public Vector3 Direction
	{
		get
		{
			return _direction;
		}
		set
		{
			if (Animation)
			{
				Animation.transform.localRotation = Quaternion.LookRotation(value);
			}
			_direction = value;
		}
	}

	public bool IsPlaying(string animationName)
	{
		return false;
	}

	public void Play(string animationName, bool loop = true, int startFrame = 0)
	{

		// Every walk clip name with a suffix maps to the single "walk" clip.
		if (animationName.StartsWith("walk_"))
		{
			animationName = "walk";
		}
		
		if (Animation && !Animation.IsPlaying(animationName))
		{
			GalsaNia.Core.Utils.Logger.Log("Playing Legacy animation " + animationName, GalsaNia.Core.Utils.LogLevel.Verbose);	
			Animation.Play(animationName);
		}
	}
}
