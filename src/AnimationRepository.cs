using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Resources;
using UnityEngine;

/// <summary>
/// Images by name, from "textureAtlas" resources (it is their type handler). An animation set
/// "name" is the images "name_1", "name_2" ... in order.
/// </summary>
public class AnimationRepository : IResourceTypeHandler
{
	private readonly Dictionary<string, SetAnimationFrame> _images = new Dictionary<string, SetAnimationFrame>();

	/// <summary>
	/// True once the image's sprite has loaded.
	/// </summary>
	public bool HasImage( string name )
	{
		SetAnimationFrame frame;
		return _images.TryGetValue( name, out frame ) && frame.Sprite != null;
	}

	/// <summary>
	/// The image of the name; one not loaded yet gets its sprite when it loads.
	/// </summary>
	public SetAnimationFrame GetImage( string name )
	{
		SetAnimationFrame frame;
		if ( !_images.TryGetValue( name, out frame ) )
		{
			frame = new SetAnimationFrame();
			_images[name] = frame;
		}
		return frame;
	}

	public AnimationSetInstance GetSetInstance( string name )
	{
		var frames = new List<SetAnimationFrame>();
		while ( HasImage( name + "_" + ( frames.Count + 1 ) ) )
		{
			frames.Add( GetImage( name + "_" + ( frames.Count + 1 ) ) );
		}
		return new AnimationSetInstance( frames.ToArray() );
	}

	/// <summary>
	/// The loaded atlas image becomes the image of the definition name.
	/// </summary>
	public IEnumerator Handle( ResourceDefinition def, object data )
	{
		var sprites = new List<Sprite>();
		SpriteArrayTypeHandler.AddSprites( def, data, sprites );
		if ( sprites.Count > 0 )
		{
			GetImage( def.name ).Initialize( sprites[0] );
		}
		yield return null;
	}
}
