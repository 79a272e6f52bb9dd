/*
 * Sets the entity's first ground module to use the component reference's skin as its material,
 * with a fixed transition material name; an entity without a ground module is left unchanged.
 */
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
	public class GroundComponentFactory : IComponentFactory
	{
		public GroundComponentFactory()
		{
		}

		public void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentDefinition component,
			GameObjectComponentRef componentref)
		{
			var groundModule = entity.GetModules<GroundModule>().FirstOrDefault();
			if (groundModule != null)
			{
				groundModule.MaterialName = componentref.skin;
				groundModule.TransitionMaterialName = "transition1";
			}
		}
	}
}
