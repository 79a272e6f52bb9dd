using GalsaNia.Quatatia.Park;
using UnityEngine;

/// <summary>
/// A sprite sheet of SpriteArrayRepository: its frames and the named frame ranges that animate
/// them.
/// </summary>
[System.Serializable]
public class SpriteArrayDefintion
{
	public string name;

	public Sprite[] frames;

	public AnimationDefinition[] animations;
}
