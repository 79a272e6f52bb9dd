/*
 * Keeps the influence map's entry for one owning entity in step with where that entity stands.
 * Setting Owner and each spatial callback (move, flip, deform) recompute the cell set and pass it
 * with Data to the map, with this module as the source key. The cells are the definition's
 * influence area shifted by the owner's cell, or else a snapshot list of the occupied cells.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Influence
{
	/// <summary>
	/// Spreads an object's influence values over its influence cells (the definition's influence
	/// area around the object, else its footprint) and follows its moves.
	/// </summary>
	public class InfluenceModule : IGameEntityModule, ISpatialStateListener
	{
		private readonly IInfluenceMap _influenceMap;
		private GameEntity _owner;

		public InfluenceModule(IInfluenceMap influenceMap, InfluenceData influenceData)
		{
			_influenceMap = influenceMap;
			Data = influenceData;
		}

		public InfluenceData Data { get; private set; }

		public GameEntity Owner
		{
			get { return _owner; }
			set
			{
				_owner = value;
				UpdateCells();
			}
		}

		public void SetInfluenceValue(JobType jobType, float value)
		{
			Data[jobType] = value;
		}

		public void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
		{
			UpdateCells();
		}

		public void OnSpatialFlipped(IEnumerable<Cell> oldOccupiedCells)
		{
			UpdateCells();
		}

		public void OnDeformed(IEnumerable<Cell> oldOccupiedCells)
		{
			UpdateCells();
		}

		private void UpdateCells()
		{
			// Without an owner or a spatial there is nothing to spread, so the map keeps whatever
			// this source last set.
			if (_owner == null || _owner.Spatial == null)
			{
				return;
			}

			var definition = _owner.GetModule<GameObjectDefinition>();
			// The influence area is relative to the owner, so it is moved by the owner cell's X
			// and Y on every update.
			IEnumerable<Cell> cells = definition != null && definition.influence != null
				? definition.influence.Translated(_owner.Spatial.Cell.X, _owner.Spatial.Cell.Y)
				: _owner.Spatial.OccupiedCells.ToList();
			_influenceMap.SetSource(this, Data, cells);
		}
	}
}
