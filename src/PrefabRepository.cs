using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using UnityEngine;

/// <summary>
/// Holds loaded prefabs by resource name and tells listeners when each one arrives.
/// </summary>
public class PrefabRepository : Definitions<string, GameObject>
{
	private IMessageBus _messageBus;

	public PrefabRepository( IMessageBus messageBus )
	{
		_messageBus = messageBus;
	}

	/// <summary>
	/// The message follows the add, so listeners can already look the prefab up.
	/// </summary>
	internal void Add( string p, GameObject prefab )
	{
		AddDefinition( p, prefab );
		_messageBus.Publish<ResourceMessage>( new ResourceMessage( this, p ) );
	}
}
