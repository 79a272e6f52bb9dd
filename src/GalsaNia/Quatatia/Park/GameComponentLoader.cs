/*
 * Builds component definitions from a serialized graph and stores them in the repository passed to
 * the constructor. Load walks each gamecomponent node. LoadComponent reads the node's id, its type
 * and its visualobject children, and LoadVisualObject reads each element child. LoadVisualElement
 * turns one element into a cell, a type, offsets, scale, a depth offset and a color. Each
 * component is added to the repository under its id.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Resources;
using System.Globalization;
using UnityEngine;

namespace GalsaNia.Quatatia.Park
{
	public class GameComponentLoader: IGraphLoader
	{
		private GameComponentRepository _repo;
		
		public GameComponentLoader(GameComponentRepository repo)
		{
			_repo = repo;
		}
		
		public void Load(IGraphSerializer element)
		{
			foreach (IGraphSerializer node in element.GetChildNodes("gamecomponent"))
			{
				GameObjectComponentDefinition component = LoadComponent(node);
				
				if (component != null)
					_repo.Add(component.id, component);
			}
		}


		private GameObjectComponentDefinition LoadComponent(IGraphSerializer gameComponentNode)
		{
			GameObjectComponentDefinition component = new GameObjectComponentDefinition();
			component.id = gameComponentNode.GetAttribute("id", string.Empty);
			component.type = gameComponentNode.GetAttribute("type", string.Empty);
			
			foreach (IGraphSerializer node in gameComponentNode.GetChildNodes("visualobject"))
			{
				component.visualObjects.Add(LoadVisualObject(node));
			}
			
			return component;
		}
		
		private VisualObjectDefinition LoadVisualObject(IGraphSerializer visualObjectNode)
		{
			VisualObjectDefinition visualObject = new VisualObjectDefinition();
			visualObject.id = visualObjectNode.GetAttribute("id", string.Empty);
			
			foreach (IGraphSerializer node in visualObjectNode.GetChildNodes("element"))
			{
				visualObject.elements.Add(LoadVisualElement(node));
			}
			
			return visualObject;
		}
		
		private VisualElementDefinition LoadVisualElement(IGraphSerializer elementNode)
		{
			VisualElementDefinition visualElement = new VisualElementDefinition();
			// Missing cellX or cellY attributes default to 0, so such an element sits at cell (0,
			// 0).
			visualElement.cell = Cell.GetCell(int.Parse(elementNode.GetAttribute("cellX", "0")), int.Parse(elementNode.GetAttribute("cellY", "0")));
			
			IGraphSerializer node = elementNode.GetChildNode("*", 0);
			
			// The child node's name becomes the element type, and that same node carries every
			// drawing attribute read below.
			visualElement.type = node.Name;
			visualElement.suffix = node.GetAttribute("suffix",string.Empty);
			// offsetX and offsetY default to an empty string, which int.Parse rejects with
			// FormatException, so both attributes are required.
			visualElement.offsetX = int.Parse(node.GetAttribute("offsetX", string.Empty));
			visualElement.offsetY = int.Parse(node.GetAttribute("offsetY", string.Empty));
			// float.Parse uses the invariant culture, so "1.0" parses as one in every
			// locale.
			visualElement.scale = float.Parse(node.GetAttribute("scale", "1.0"), CultureInfo.InvariantCulture);
			visualElement.zOffset = float.Parse(node.GetAttribute("zOffset", "0.0"), CultureInfo.InvariantCulture);
			// Each channel defaults to 1.0, so an element without color attributes is opaque
			// white, the value GetColorForCardImage skips.
			visualElement.color = new Color(float.Parse(node.GetAttribute("colorR", "1.0"), CultureInfo.InvariantCulture),
			                                float.Parse(node.GetAttribute("colorG", "1.0"), CultureInfo.InvariantCulture),
			                                float.Parse(node.GetAttribute("colorB", "1.0"), CultureInfo.InvariantCulture),
			                                float.Parse(node.GetAttribute("colorA", "1.0"), CultureInfo.InvariantCulture));
			
			return visualElement;
		}
	}
}
