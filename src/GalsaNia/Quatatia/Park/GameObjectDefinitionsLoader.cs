/*
 * Parses gameobject nodes from a graph into GameObjectDefinition objects and registers each one
 * with the factory manager. Besides the occupation and influence cell sets and the component
 * references, each definition gets a news offset, a news scale, a pin offset and a pin icon.
 * Values that fail to parse fall back to defaults instead of aborting the load.
 */
namespace GalsaNia.Quatatia.Park
{
    using System.Collections.Generic;
    using Core.Game;
    using Core.Resources;
    using Core.Service;
    using UnityEngine;

    public class GameObjectDefinitionsLoader : IGraphLoader
    {
        public GameObjectDefinitionsLoader()
        {
        }

        public void Load(IGraphSerializer element)
        {
            // load all the game objects
            foreach (var gameObjectNode in element.GetChildNodes("gameobject"))
            {
                LoadElement(gameObjectNode);
            }
        }

        private void LoadElement(IGraphSerializer element)
        {
            var id = element.GetAttribute("id", string.Empty);
            var type = element.GetAttribute("type", string.Empty);
            var def = new GameObjectDefinition { type = type };
            def.occupation = LoadCellSet(element.GetChildNode("occupation"));
            var influenceNode = element.GetChildNode("influence");
            def.influence = LoadCellSet(influenceNode);
            if (influenceNode != null)
            {
                def.spotrange = int.Parse(influenceNode.GetAttribute("spotrange", "0"));
            }

            // The raw strings are kept so that each parse below can fall back on its own; missing
            // attributes default to "0", "0" and "1".
            var newsOffsetX = element.GetAttribute("newsOffsetX", "0");
            var newsOffsetY = element.GetAttribute("newsOffsetY", "0");
            var newsScale = element.GetAttribute("newsScale", "1");
            var pinOffsetX = element.GetAttribute("pinOffsetX", "0");
            var pinOffsetY = element.GetAttribute("pinOffsetY", "0");
            // The pin icon defaults to "PinStar" when the attribute is absent.
            def.PinIcon = element.GetAttribute("pinIcon", "PinStar");

            // fall back to defaults when the values can't be parsed
            try
            {
                // Both coordinates are parsed together, so one bad value zeroes the whole offset:
                // "4" and "2.5" give (0, 0), not (4, 0).
                def.NewsOffset = new Vector2(int.Parse(newsOffsetX), int.Parse(newsOffsetY));
            }
            catch (System.Exception)
            {
                def.NewsOffset = default(Vector2);
            }

            try
            {
                // The scale is parsed with the invariant culture and a period as decimal separator;
                // a value that doesn't fit that falls back to the scale of 1.
                def.NewsScale = float.Parse(newsScale, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
                def.NewsScale = 1f;
            }

            try
            {
                // Same rule as the news offset: if either coordinate fails to parse, both are
                // reset to (0, 0).
                def.PinOffset = new Vector2(int.Parse(pinOffsetX), int.Parse(pinOffsetY));
            }
            catch (System.Exception)
            {
                def.PinOffset = default(Vector2);
            }

            def.Components = new List<GameObjectComponentRef>();
            foreach (var componentRefNode in element.GetChildNodes("component"))
            {
                var componentRef = LoadComponentRef(componentRefNode);
                if (componentRef != null)
                {
                    def.Components.Add(componentRef);
                }
            }

            // Registration is delegated to ConditionallyAddGameObjectDefinition under the
            // definition's type and id.
            ServiceLocator.Instance.GetService<IInitializableFactoryManager>()
                .ConditionallyAddGameObjectDefinition(type, id, def);
        }

        private static CellSet LoadCellSet(IGraphSerializer cellSetNode)
        {
            CellSet cellSet = null;
            if (cellSetNode != null)
            {
                // Starts from an empty set; a missing node returns null instead.
                cellSet = new CellSet(0, 0, 0, 0);
                foreach (var rectNode in cellSetNode.GetChildNodes("rect"))
                {
                    // Each rect needs integer x, y, width and height; a missing attribute parses
                    // the empty default and throws a FormatException.
                    var cellX = int.Parse(rectNode.GetAttribute("x", string.Empty));
                    var cellY = int.Parse(rectNode.GetAttribute("y", string.Empty));
                    var width = int.Parse(rectNode.GetAttribute("width", string.Empty));
                    var height = int.Parse(rectNode.GetAttribute("height", string.Empty));
                    cellSet.Add(cellX, cellY, width, height);
                }

                foreach (var cellNode in cellSetNode.GetChildNodes("cell"))
                {
                    var cellX = int.Parse(cellNode.GetAttribute("x", string.Empty));
                    var cellY = int.Parse(cellNode.GetAttribute("y", string.Empty));
                    // Single cells are added after all rects, each as a 1x1 area.
                    cellSet.Add(cellX, cellY, 1, 1);
                }
            }
            return cellSet;
        }

        private GameObjectComponentRef LoadComponentRef(IGraphSerializer componentRefNode)
        {
            var componentRef = new GameObjectComponentRef();
            componentRef.id = componentRefNode.GetAttribute("id", string.Empty);
            if (componentRef.id == "constructionsite")
            {
                // A construction site defaults to the "under_construction" state when none is
                // given; every other component defaults to null.
                componentRef.state = componentRefNode.GetAttribute("state", "under_construction");
            }
            else
            {
                componentRef.state = componentRefNode.GetAttribute("state", null);
            }

            componentRef.type = componentRefNode.GetAttribute("type", string.Empty);
            componentRef.compref = componentRefNode.GetAttribute("compref", string.Empty);
            componentRef.skin = componentRefNode.GetAttribute("skin", string.Empty);
            componentRef.resourcePack = componentRefNode.GetAttribute("resourcepack", string.Empty);
            return componentRef;
        }
    }
}
