using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Resources;
using UnityEngine;

/// <summary>
/// Stores loaded textures (a texture, image bytes, a bundle's texture of the definition name, or a
/// list of these) in TextureRepository under the definition name.
/// </summary>
public class TextureTypeHandler : IResourceTypeHandler
{
	private TextureRepository _textureRepository;

	public TextureTypeHandler( TextureRepository textureRepository )
	{
		_textureRepository = textureRepository;
	}

	public IEnumerator Handle( ResourceDefinition def, object data )
	{
		var textures = new List<Texture2D>();
		AddTextures( def, data, textures );
		_textureRepository.Add( def.name, textures.ToArray() );
		yield return null;
	}

	private static void AddTextures( ResourceDefinition def, object data, List<Texture2D> textures )
	{
		var bytes = data as byte[];
		var bundle = data as AssetBundle;
		var list = data as IEnumerable;
		if ( data is Texture2D )
		{
			textures.Add( (Texture2D)data );
		}
		else if ( bytes != null )
		{
			var texture = new Texture2D( 2, 2 );
			texture.name = def.name;
			texture.LoadImage( bytes );
			textures.Add( texture );
		}
		else if ( bundle != null )
		{
			textures.Add( bundle.LoadAsset<Texture2D>( def.name ) );
		}
		else if ( list != null && !( data is string ) )
		{
			foreach ( object each in list )
			{
				AddTextures( def, each, textures );
			}
		}
	}
}
