using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
	/// <summary>
	/// Creates the game object of one visual element (a sprite) under the given object.
	/// </summary>
	public interface IVisualElementFactory
	{
		void CreateVisualElement(GameObject gameObject, string resourcePack, bool flipped, VisualElementDefinition element, string spriteName);
	}
}
