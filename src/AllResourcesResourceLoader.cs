using System;
using UnityEngine;

/// <summary>
/// Loads every asset at the definition's location in the Resources folder, as an array.
/// </summary>
public class AllResourcesResourceLoader : ResourcesLoaderBehaviour
{
	protected override object LoadData( string location, Type assetType )
	{
		if ( assetType == typeof( AudioClip ) )
		{
			return Resources.LoadAll<AudioClip>( location );
		}
		if ( assetType == typeof( Texture2D ) )
		{
			return Resources.LoadAll<Texture2D>( location );
		}
		if ( assetType == typeof( GameObject ) )
		{
			return Resources.LoadAll<GameObject>( location );
		}
		if ( assetType == typeof( TextAsset ) )
		{
			return Resources.LoadAll<TextAsset>( location );
		}
		return Resources.LoadAll<Sprite>( location );
	}
}
