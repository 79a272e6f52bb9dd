using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One named image of AnimationRepository. It may be handed out before its sprite has loaded;
/// initialization targets run once the sprite is there.
/// </summary>
public class SetAnimationFrame
{
	private List<Action<Sprite>> _initializationTargets = new List<Action<Sprite>>();

	public Sprite Sprite { get; private set; }

	/// <summary>
	/// Runs the target now when the sprite is loaded, otherwise when it arrives.
	/// </summary>
	public void AddInitializationTarget( Action<Sprite> target )
	{
		if ( Sprite != null )
		{
			target( Sprite );
		}
		else
		{
			_initializationTargets.Add( target );
		}
	}

	internal void Initialize( Sprite sprite )
	{
		Sprite = sprite;
		List<Action<Sprite>> targets = _initializationTargets;
		_initializationTargets = new List<Action<Sprite>>();
		foreach ( Action<Sprite> target in targets )
		{
			target( sprite );
		}
	}
}
