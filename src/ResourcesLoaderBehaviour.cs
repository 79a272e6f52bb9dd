using System;
using System.Collections;
using GalsaNia.Core.Resources;
using UnityEngine;

/// <summary>
/// Base of the loaders that read resources built into the player (Resources folder): the data is
/// loaded at once and handed to the definition's type handler in a coroutine.
/// </summary>
public abstract class ResourcesLoaderBehaviour : MonoBehaviour, IResourceLoader
{
	/// <summary>
	/// Only unloaded definitions are loaded; a repeated call does nothing.
	/// </summary>
	public void LoadResource( ResourceDefinition def )
	{
		if ( def.state != ResourceState.Unloaded )
		{
			return;
		}
		def.state = ResourceState.Enqueued;
		StartCoroutine( Load( def ) );
	}

	protected abstract object LoadData( string location, Type assetType );

	/// <summary>
	/// The asset type a resource type is loaded as.
	/// </summary>
	private static Type AssetType( string type )
	{
		switch ( type )
		{
			case "sound":
				return typeof( AudioClip );
			case "texture":
			case "textureAtlas":
				return typeof( Texture2D );
			case "prefab":
				return typeof( GameObject );
			case "manifest":
				return typeof( TextAsset );
			default:
				return typeof( Sprite );
		}
	}

	private IEnumerator Load( ResourceDefinition def )
	{
		object data = LoadData( def.location, AssetType( def.type ) );
		def.state = ResourceState.Loaded;
		IEnumerator handler = def.typeHandler.Handle( def, data );
		while ( handler.MoveNext() )
		{
			yield return handler.Current;
		}
	}
}
