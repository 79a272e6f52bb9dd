using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// Position and footprint of an entity. X, Y is the anchor in cell units (agents move between
	/// cells), Cell the cell it stands on, LocalCells the footprint relative to the anchor and
	/// OccupiedCells the footprint on the grid.
	/// </summary>
	public interface ISpatialModule
	{
		GameEntity Owner { get; set; }

		float X { get; }

		float Y { get; }

		Cell Cell { get; }

		bool Flipped { get; }

		CellSet LocalCells { get; }

		ICollection<Cell> OccupiedCells { get; }

		void Reset(float x, float y, CellSet localCells);

		void MoveTo(Cell cell);

		void MoveTo(float x, float y);

		void Flip();
	}
}
