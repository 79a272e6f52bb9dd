using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// A module told when its entity moves, flips or changes its footprint.
	/// </summary>
	public interface ISpatialStateListener
	{
		void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells);

		void OnSpatialFlipped(IEnumerable<Cell> oldOccupiedCells);

		void OnDeformed(IEnumerable<Cell> oldOccupiedCells);
	}
}
