using System.Collections;
using GalsaNia.Core.Resources;
using UnityEngine;

/// <summary>
/// Stores a loaded prefab under its definition name: the prefab itself, or the bundle's asset of
/// that name. Data that holds no prefab (downloaded bytes) gives a blank placeholder prefab.
/// </summary>
public class PrefabTypeHandler : IResourceTypeHandler
{
	private PrefabRepository _prefabRepository;

	public PrefabTypeHandler( PrefabRepository prefabRepository )
	{
		_prefabRepository = prefabRepository;
	}

	public IEnumerator Handle( ResourceDefinition def, object data )
	{
		GameObject prefab = data as GameObject;
		AssetBundle bundle = data as AssetBundle;
		if ( bundle != null )
		{
			prefab = bundle.LoadAsset<GameObject>( def.name );
		}
		_prefabRepository.Add( def.name, prefab ?? GameObject.CreatePlaceholder( def.name ) );
		yield return null;
	}
}
