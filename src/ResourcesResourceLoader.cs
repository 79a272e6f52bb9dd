using System;
using UnityEngine;

/// <summary>
/// Loads the one asset at the definition's location in the Resources folder.
/// </summary>
public class ResourcesResourceLoader : ResourcesLoaderBehaviour
{
	protected override object LoadData( string location, Type assetType )
	{
		return Resources.Load( location, assetType );
	}
}
