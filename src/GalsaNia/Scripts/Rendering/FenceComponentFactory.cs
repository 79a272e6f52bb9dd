/*
 * Builds fence sections for an entity from the tile chunk of its first border module. Tiles are
 * consumed in two passes: tips and corners first, then straight edges, each started only where its
 * predecessor cell is empty. Every section is a child object of one root named after the component
 * reference and shows the matching visual object. Each section removes the tiles its elements
 * cover from the chunk, which is what lets each pass advance and end.
 */
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
	public class FenceComponentFactory : AbstractComponentFactory
	{
		public FenceComponentFactory(IVisualElementFactory factory) : base(factory)
		{
		}

		public override void CreateComponent(GameObject gameObject, GameEntity entity, GameObjectComponentDefinition component, GameObjectComponentRef componentref)
		{
			BuildFence(gameObject, entity, component, componentref);
		}

		private void BuildFence(GameObject gameObject, GameEntity entity, GameObjectComponentDefinition component, GameObjectComponentRef componentref)
		{
			var rootGameObject = new GameObject(componentref.id);
			rootGameObject.transform.parent = gameObject.transform;
			rootGameObject.isStatic = true;
			rootGameObject.transform.localPosition = Vector3.zero;

			var b = entity.GetModules<BorderModule>().FirstOrDefault();
			var chunk = b.GetChunk();

			// The root object stays attached even when there is no chunk and nothing is built.
			if (chunk == null) return;

			chunk.removeAll(0);

			// 1. pass: corners
			bool changed;

			// After placing one section the scan restarts, because tiles were removed from the
			// collection being enumerated; the loop ends once a full scan finds no tip or corner.
			do
			{
				changed = false;
				foreach (var tile in chunk.tiles)
				{
					if (tile.isTip() || tile.isCorner())
					{
						createTipOrCorner(rootGameObject, component, componentref, tile, chunk);
						changed = true;
						break;
					}
				}
			} while (changed);

			// 2. pass: edges
			do
			{
				changed = false;
				foreach (var tile in chunk.tiles)
				{
					if (tile.isEdge() && isEdgeStart(tile, chunk))
					{
						createEdge(rootGameObject, component, componentref, tile, chunk);
						changed = true;
						break;
					}
				}
			} while (changed);
		}

		private void createEdge(GameObject gameObject, GameObjectComponentDefinition _component, GameObjectComponentRef componentRef,
			Tile tile, TileChunk chunk)
		{
			if (tile.type == TileTerminator.NE)
			{
				createFenceSection(gameObject, _component, componentRef, "edge_ne", tile.x, tile.y, chunk);
			}
			else if (tile.type == TileTerminator.SE)
			{
				createFenceSection(gameObject, _component, componentRef, "edge_se", tile.x, tile.y, chunk);
			}
			else if (tile.type == TileTerminator.SW)
			{
				createFenceSection(gameObject, _component, componentRef, "edge_sw", tile.x, tile.y, chunk);
			}
			else if (tile.type == TileTerminator.NW)
			{
				createFenceSection(gameObject, _component, componentRef, "edge_nw", tile.x, tile.y, chunk);
			}
		}

		/// <summary>
		/// The predecessor lies one cell back along the edge's direction; e.g. an NE tile at (5, 3)
		/// starts an edge only when (4, 3) is empty. Non-edge types return false.
		/// </summary>
		private bool isEdgeStart(Tile tile, TileChunk chunk)
		{
			if (tile.type == TileTerminator.NE)
			{
				return chunk.getTile(tile.x - 1, tile.y) == null;
			}
			if (tile.type == TileTerminator.SE)
			{
				return chunk.getTile(tile.x, tile.y - 1) == null;
			}
			if (tile.type == TileTerminator.SW)
			{
				return chunk.getTile(tile.x + 1, tile.y) == null;
			}
			if (tile.type == TileTerminator.NW)
			{
				return chunk.getTile(tile.x, tile.y + 1) == null;
			}

			return false;
		}

		/// <summary>
		/// Tip sections are placed one cell past the tip tile and inner corners two cells away, in
		/// the direction the tile type names.
		/// </summary>
		private void createTipOrCorner(GameObject gameObject, GameObjectComponentDefinition _component, GameObjectComponentRef componentRef,
			Tile tile, TileChunk chunk)
		{
			if (tile.type == TileTerminator.TIP_N) // Tip N
			{
				createFenceSection(gameObject, _component, componentRef, "outer_corner_n", tile.x, tile.y + 1, chunk);
			}
			else if (tile.type == TileTerminator.TIP_E) // Tip E
			{
				createFenceSection(gameObject, _component, componentRef, "outer_corner_e", tile.x - 1, tile.y, chunk);
			}
			else if (tile.type == TileTerminator.TIP_W) // Tip W
			{
				createFenceSection(gameObject, _component, componentRef, "outer_corner_w", tile.x + 1, tile.y, chunk);
			}
			else if (tile.type == TileTerminator.TIP_S) // Tip S
			{
				createFenceSection(gameObject, _component, componentRef, "outer_corner_s", tile.x, tile.y - 1, chunk);
			}
			// This is a separate if chain, so one tile type can only match a tip or an inner
			// corner.
			if (tile.type == TileTerminator.INNER_S) // Inner Corner S
			{
				createFenceSection(gameObject, _component, componentRef, "inner_corner_s", tile.x, tile.y - 2, chunk);
			}
			else if (tile.type == TileTerminator.INNER_W) // Inner Corner W
			{
				createFenceSection(gameObject, _component, componentRef, "inner_corner_w", tile.x + 2, tile.y, chunk);
			}
			else if (tile.type == TileTerminator.INNER_E) // Inner Corner E
			{
				createFenceSection(gameObject, _component, componentRef, "inner_corner_e", tile.x - 2, tile.y, chunk);
			}
			else if (tile.type == TileTerminator.INNER_N) // Inner Corner N
			{
				createFenceSection(gameObject, _component, componentRef, "inner_corner_n", tile.x, tile.y + 2, chunk);
			}
		}

		/// <summary>
		/// The section name must match a visual object id in the component definition, since that
		/// object's id is read at once. Grid y maps to negative local z, so (3, 2) becomes (3, 0,
		/// -2).
		/// </summary>
		private void createFenceSection(GameObject gameObject, GameObjectComponentDefinition _component, GameObjectComponentRef componentRef, string sectionName, int posX,
			int posY, TileChunk chunk)
		{
			var visualObject = _component.visualObjects.Find(vo => vo.id == sectionName);
			var section = new GameObject(visualObject.id);
			section.transform.parent = gameObject.transform;
			section.transform.localPosition = new Vector3(posX, 0, -posY);
			section.isStatic = true;

			CreateVisualObject(section, false, visualObject, componentRef);

			// Removing the covered cells, offset from the section position, keeps later scans from
			// placing the same section again.
			foreach (var element in visualObject.elements)
			{
				chunk.removeTile(posX + element.cell.X, posY + element.cell.Y);
			}
		}

		/// <summary>
		/// Always joins skin and id and never falls back to the id alone; e.g. skin "wood", id
		/// "edge_ne" and suffix "a" give "wood_edge_ne_a".
		/// </summary>
		protected override string GetSpriteName(GameObjectComponentRef componentref, VisualObjectDefinition visualObject, VisualElementDefinition element)
		{
			var spriteName = (componentref.skin + "_" + visualObject.id);

			if (!string.IsNullOrEmpty(element.suffix))
			{
				spriteName = spriteName + "_" + element.suffix;
			}
			return spriteName;
		}
	}
}
