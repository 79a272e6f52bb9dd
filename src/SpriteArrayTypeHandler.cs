using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Resources;
using UnityEngine;

/// <summary>
/// Base of the sprite type handlers: turns the loaded data (sprites, textures, image bytes, a
/// bundle or a list of these) into frames of SpriteArrayRepository under the definition name.
/// </summary>
public abstract class SpriteArrayTypeHandler : IResourceTypeHandler
{
	private SpriteArrayRepository _spriteArrayRepository;

	protected SpriteArrayTypeHandler( SpriteArrayRepository spriteArrayRepository )
	{
		_spriteArrayRepository = spriteArrayRepository;
	}

	public IEnumerator Handle( ResourceDefinition def, object data )
	{
		var sprites = new List<Sprite>();
		AddSprites( def, data, sprites );
		_spriteArrayRepository.SetSprites( def.name, SelectFrames( sprites.ToArray() ) );
		yield return null;
	}

	/// <summary>
	/// The frames stored from the loaded sprites; all of them unless a handler keeps fewer.
	/// </summary>
	protected virtual Sprite[] SelectFrames( Sprite[] sprites )
	{
		return sprites;
	}

	internal static void AddSprites( ResourceDefinition def, object data, List<Sprite> sprites )
	{
		var list = data as IEnumerable;
		var bytes = data as byte[];
		var texture = data as Texture2D;
		var bundle = data as AssetBundle;
		if ( data is Sprite )
		{
			sprites.Add( (Sprite)data );
		}
		else if ( bytes != null )
		{
			texture = new Texture2D( 2, 2 );
			texture.name = def.name;
			texture.LoadImage( bytes );
		}
		else if ( bundle != null )
		{
			sprites.Add( bundle.LoadAsset<Sprite>( def.name ) );
		}
		else if ( list != null && !( data is string ) )
		{
			foreach ( object each in list )
			{
				AddSprites( def, each, sprites );
			}
		}
		if ( texture != null )
		{
			sprites.Add( Sprite.Create( texture, new Rect( 0, 0, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) ) );
		}
	}
}
