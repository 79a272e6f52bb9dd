using System.Collections.Generic;

namespace GalsaNia.Core.Game
{
	/// <summary>
	/// Helpers on sets of cells (an entity's footprint).
	/// </summary>
	public static class CellCollectionExtensions
	{
		/// <summary>
		/// The cell of the set nearest to the given cell (straight-line distance; the first of
		/// equally near cells), or null for an empty set.
		/// </summary>
		public static Cell GetClosest(this IEnumerable<Cell> cells, Cell from)
		{
			Cell closest = null;
			long best = long.MaxValue;
			foreach (Cell cell in cells)
			{
				long dx = cell.X - from.X;
				long dy = cell.Y - from.Y;
				long distance = dx * dx + dy * dy;
				if (distance < best)
				{
					best = distance;
					closest = cell;
				}
			}

			return closest;
		}
	}
}
