/*
 * Holds the data that describes a park object and how it is drawn. A GameObjectDefinition lists
 * GameObjectComponentRef entries whose compref names a GameObjectComponentDefinition.
 * GetComponents resolves those names through the GameComponentRepository found in the service
 * locator. GetColorForCardImage walks the resolved components, their visual objects and their
 * elements to pick a tint.
 */
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Park
{
	public class GameObjectComponentDefinition
	{
		public string id;
		public string type;
		public List<VisualObjectDefinition> visualObjects;

		public GameObjectComponentDefinition()
		{
			visualObjects = new List<VisualObjectDefinition>();
		}
	}
	
	public class GameObjectComponentRef
	{
        public string  id;
		public string  compref;
		public string  type;
		public string  skin;
		public string  resourcePack;
		public string  state;

		/// <summary>
		/// Copies every field; all are strings, so the copy shares no mutable state with the
		/// source.
		/// </summary>
		public GameObjectComponentRef(GameObjectComponentRef copy)
		{
			id = copy.id;
			compref = copy.compref;
			type = copy.type;
			skin = copy.skin;
			resourcePack = copy.resourcePack;
			state = copy.state;
		}

        public GameObjectComponentRef() {
            
        }
	}
	

    public class GameObjectDefinition
    {
        public CellSet influence;
        public Vector2 NewsOffset;
        public float NewsScale;
        public CellSet occupation;
        public int spotrange;
        public string type; // "animals", "enclosureObjects", "decorations", "buildings", "place", "enclosures", "npcs"
        public Vector2 PinOffset;
        public string PinIcon;

        public GameObjectDefinition(GameObjectDefinition copy)
        {
            influence = copy.influence;
            NewsOffset = copy.NewsOffset;
            NewsScale = copy.NewsScale;
            occupation = copy.occupation;
            spotrange = copy.spotrange;
            type = copy.type;
            PinOffset = copy.PinOffset;
            PinIcon = copy.PinIcon;

            // The list is new but holds the same ref objects, so adding or removing refs leaves
            // the source alone, while editing a ref changes both.
            Components = new List<GameObjectComponentRef>(copy.Components);
        }

        public GameObjectDefinition()
        {

        }

        /// <summary>
        /// Left null by the parameterless constructor; GetComponents and the copy constructor both
        /// need it set.
        /// </summary>
        public List<GameObjectComponentRef> Components { get; set; }

        public List<GameObjectComponentDefinition> GetComponents()
        {
            List<GameObjectComponentDefinition> components = new List<GameObjectComponentDefinition>();
            // Results keep the order of Components, one entry per ref, each looked up by compref.
            for (int i = 0; i < Components.Count; i++)
            {
                components.Add(ServiceLocator.Instance.GetService<GameComponentRepository>().GetEntry(Components[i].compref));
            }
            return components;
        }


        public Color GetColorForCardImage()
        {
            var gameComponentDefinitions = GetComponents();

            for (var i = 0; i < gameComponentDefinitions.Count; i++)
            {
                var gameComponentDefinition = gameComponentDefinitions[i];
                var visualObjectDefinitions = gameComponentDefinition.visualObjects;

                for (var j = 0; j < visualObjectDefinitions.Count; j++)
                {
                    var visualObjectDefinition = visualObjectDefinitions[j];
                    var visualElementDefinitions = visualObjectDefinition.elements;

                    for (var k = 0; k < visualElementDefinitions.Count; k++)
                    {
                        var visualElementDefinition = visualElementDefinitions[k];
                        // Search order is component, then visual object, then element. For
                        // elements colored white, white, then red, red is returned, and white
                        // comes back when no element differs.
                        if (visualElementDefinition.color != Color.white)
                        {
                            return visualElementDefinition.color;
                        }
                    }
                }
            }

            return Color.white;
        }
    }
}
