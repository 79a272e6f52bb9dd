using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
	/// <summary>
	/// Builds the visuals of one component of an entity (object, fence, ground ...) under the
	/// entity's game object.
	/// </summary>
	public interface IComponentFactory
	{
		void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentDefinition component, GameObjectComponentRef componentref);
	}
}
