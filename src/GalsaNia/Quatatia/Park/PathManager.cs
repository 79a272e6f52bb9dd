/*
 * Turns a park's saved path cells into ground-layer entities and answers whether a cell is free.
 * Templates must be set before LoadPaths, because cells whose prototype id has no template are
 * skipped. ResizePark sets the bounds that IsBlocked checks. DeInitialize removes only the tracked
 * path entities and keeps the templates.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The paths of one park: one ground entity per path cell, drawn with the sprite of its
	/// attachment template, inside the park's bounds.
	/// </summary>
	public class PathManager : IPathManager
	{
		#region Private Members

		private readonly IEntityManager _entityManager;
		private readonly IGameEntityFactory _factory;
		private readonly ExecutionBatchManager _executionBatchManager;
		private readonly Dictionary<int, VOAttachementTemplate> _templates = new Dictionary<int, VOAttachementTemplate>();
		private readonly Dictionary<Cell, GameEntity> _paths = new Dictionary<Cell, GameEntity>();
		/// <summary>
		/// Park bounds in cells; while _cellWidth is zero, IsBlocked does no bounds check.
		/// </summary>
		private int _cellX;
		private int _cellY;
		private int _cellWidth;
		private int _cellHeight;

		#endregion

		#region Constructor

		public PathManager(IEntityManager entityManager, IGameEntityFactory factory, ExecutionBatchManager executionBatchManager)
		{
			_entityManager = entityManager;
			_factory = factory;
			_executionBatchManager = executionBatchManager;
		}

		#endregion

		#region Public Methods

		public void SetTemplates(IEnumerable<VOAttachementTemplate> templates)
		{
			foreach (var template in templates)
			{
				// A template whose id is already known replaces the earlier one.
				_templates[template.id] = template;
			}
		}

		public void ResizePark(int cellX, int cellY, int cellWidth, int cellHeight)
		{
			_cellX = cellX;
			_cellY = cellY;
			_cellWidth = cellWidth;
			_cellHeight = cellHeight;
		}

		public void LoadPaths(VOSortedPaths paths)
		{
			if (paths == null)
			{
				return;
			}

			var entities = new List<GameEntity>();
			// The outer key is the column (X) and the inner key the row (Y).
			foreach (var column in paths)
			{
				foreach (var entry in column.Value)
				{
					VOAttachementTemplate template;
					if (!_templates.TryGetValue(entry.Value.prototype_id, out template))
					{
						continue;
					}

					var cell = Cell.GetCell(column.Key, entry.Key);
					var entity = _factory.CreateEntity(template.game_object_type);
					entity.Renderer.Layer = EntityManager.GroundLayer;
					entity.Spatial.MoveTo(cell);
					_paths[cell] = entity;
					entities.Add(entity);
				}
			}
			// All new entities are handed to the entity manager in one call after the loops.
			_entityManager.AddEntities(entities);
		}

		public bool IsBlocked(Cell cell)
		{
			// Upper bounds are exclusive: with _cellX 10 and _cellWidth 5, X 10 to 14 is inside
			// and X 15 is outside.
			bool outside = _cellWidth > 0 && (cell.X < _cellX || cell.Y < _cellY || cell.X >= _cellX + _cellWidth || cell.Y >= _cellY + _cellHeight);
			return outside || _paths.ContainsKey(cell);
		}

		public void DeInitialize()
		{
			_entityManager.RemoveEntities(_paths.Values);
			_paths.Clear();
		}

		#endregion
	}
}
