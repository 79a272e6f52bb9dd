using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sprite sheets of many objects from one place: every object handed to SetAnimation
/// shows the sheet's frames in a loop on its SpriteRenderer. Only objects found visible at the
/// last UpdateVisibilities are advanced.
/// </summary>
public class MasterSpriteAnimatorComponent : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Frames shown per second.
	/// </summary>
	public float FrameRate = 12f;

	private readonly Dictionary<GameObject, SpriteArrayDefintion> _animations = new Dictionary<GameObject, SpriteArrayDefintion>();
	private readonly List<GameObject> _visible = new List<GameObject>();
	private float _time;

	#endregion

	#region Methods

	public void SetAnimation(GameObject gameObject, SpriteArrayDefintion sprite)
	{
		_animations[gameObject] = sprite;
		UpdateVisibilities();
	}

	public void RemoveAnimation(GameObject gameObject)
	{
		_animations.Remove(gameObject);
		_visible.Remove(gameObject);
	}

	/// <summary>
	/// Drops destroyed objects and collects those whose renderer is visible.
	/// </summary>
	public void UpdateVisibilities()
	{
		_visible.Clear();
		foreach (var gameObject in new List<GameObject>(_animations.Keys))
		{
			if (!gameObject)
			{
				_animations.Remove(gameObject);
				continue;
			}

			var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			if (spriteRenderer != null && spriteRenderer.isVisible)
			{
				_visible.Add(gameObject);
			}
		}
	}

	public void Update()
	{
		_time += Time.deltaTime;
		var frameNumber = (int)(_time * FrameRate);
		foreach (var gameObject in _visible)
		{
			if (!gameObject)
			{
				continue;
			}

			var frames = _animations[gameObject].frames;
			gameObject.GetComponent<SpriteRenderer>().sprite = frames[frameNumber % frames.Length];
		}
	}

	#endregion
}
