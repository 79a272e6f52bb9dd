using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
	/// <summary>
	/// Builds a plain object component: one child object on a cell holding the sprites of all of
	/// the component's visual objects.
	/// </summary>
	public class ObjectComponentFactory : AbstractComponentFactory
	{
		public ObjectComponentFactory(IVisualElementFactory factory) : base(factory)
		{
		}

		/// <summary>
		/// The object sits at the entity's own origin.
		/// </summary>
		public override void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentDefinition component, GameObjectComponentRef componentref)
		{
			BuildObject(gameObject, entity.Spatial.Flipped, component, componentref, Cell.GetCell(0, 0));
		}

		/// <summary>
		/// Creates a static child of parent named after the component ref, placed on cell (cell Y
		/// maps to negative local Z), with the sprites of every visual object of the component.
		/// </summary>
		public GameObject BuildObject(GameObject parent, bool flipped, GameObjectComponentDefinition component, GameObjectComponentRef componentref, Cell cell)
		{
			var root = new GameObject(componentref.id);
			root.transform.parent = parent.transform;
			root.transform.localPosition = new Vector3(cell.X, 0, -cell.Y);
			root.isStatic = true;

			foreach (var visualObject in component.visualObjects)
			{
				CreateVisualObject(root, flipped, visualObject, componentref);
			}

			return root;
		}
	}
}
