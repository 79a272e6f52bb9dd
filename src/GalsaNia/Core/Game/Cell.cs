using System.Collections.Generic;

namespace GalsaNia.Core.Game
{
	/// <summary>
	/// One square of the park grid. Cells are shared: GetCell returns the same instance for the
	/// same coordinates, so cells compare by reference.
	/// </summary>
	public class Cell
	{
		#region Fields

		private static readonly Dictionary<long, Cell> _cells = new Dictionary<long, Cell>();

		#endregion

		#region Constructors

		private Cell(int x, int y)
		{
			X = x;
			Y = y;
		}

		#endregion

		#region Properties

		public int X { get; private set; }

		public int Y { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Returns the shared cell at x, y.
		/// </summary>
		public static Cell GetCell(int x, int y)
		{
			long key = ((long)x << 32) | (uint)y;
			Cell cell;
			lock (_cells)
			{
				if (!_cells.TryGetValue(key, out cell))
				{
					cell = new Cell(x, y);
					_cells[key] = cell;
				}
			}

			return cell;
		}

		/// <summary>
		/// The cell shifted by dx, dy.
		/// </summary>
		public Cell Translated(int dx, int dy)
		{
			return GetCell(X + dx, Y + dy);
		}

		public override string ToString()
		{
			return "Cell(" + X + "," + Y + ")";
		}

		#endregion
	}
}
