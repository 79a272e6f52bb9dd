/*
 * Base for component factories that build the visual elements of a visual object definition:
 * CreateVisualObject asks the injected element factory to create each element under the given
 * object, and the overridable GetSpriteName supplies each element's sprite name.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
	public abstract class AbstractComponentFactory : IComponentFactory
	{
		protected IVisualElementFactory factory;

		public AbstractComponentFactory(IVisualElementFactory factory)
		{
			this.factory = factory;
		}

		public void CreateVisualObject(GameObject gameObject, bool flipped, VisualObjectDefinition visualObject,
			GameObjectComponentRef componentref)
		{
			if (Application.isEditor)
			{
				var veditor = gameObject.AddComponent<VisualObjectEditorComponent>();
				veditor.Subject = visualObject;
			}

			
			foreach (var visualElement in visualObject.elements)
			{
				var spriteName = GetSpriteName(componentref, visualObject, visualElement);

				factory.CreateVisualElement(gameObject, componentref.resourcePack, flipped, visualElement, spriteName);
			}
		}

		/// <summary>
		/// Uses the skin when it is set and the object's id otherwise, then appends "_" and the
		/// element suffix if there is one; e.g. no skin, id "tree" and suffix "top" give
		/// "tree_top".
		/// </summary>
		protected virtual string GetSpriteName(GameObjectComponentRef componentref, VisualObjectDefinition visualObject, VisualElementDefinition element)
		{
			string spriteName;
			
			if (string.IsNullOrEmpty(componentref.skin))
			{
				spriteName = visualObject.id;
			}
			else
			{
				spriteName = componentref.skin;
			}

			if (!string.IsNullOrEmpty(element.suffix))
			{
				spriteName = spriteName + "_" + element.suffix;
			}
			return spriteName;
		}

		public abstract void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentDefinition component, GameObjectComponentRef componentref);
	}
}
