using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalsaNia.Core.Game
{
	/// <summary>
	/// A set of cells relative to an anchor (an entity's footprint or influence area), built from
	/// rectangles.
	/// </summary>
	public class CellSet : IEnumerable<Cell>
	{
		#region Fields

		private readonly List<Cell> _cells = new List<Cell>();

		#endregion

		#region Constructors

		/// <summary>
		/// Starts with the rectangle x, y, width, height (empty when width or height is 0).
		/// </summary>
		public CellSet(int x, int y, int width, int height)
		{
			Add(x, y, width, height);
		}

		#endregion

		#region Properties

		public int Count
		{
			get { return _cells.Count; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds every cell of the rectangle that is not in the set yet.
		/// </summary>
		public void Add(int x, int y, int width, int height)
		{
			for (int i = x; i < x + width; i++)
			{
				for (int j = y; j < y + height; j++)
				{
					Add(Cell.GetCell(i, j));
				}
			}
		}

		public void Add(Cell cell)
		{
			if (!_cells.Contains(cell))
			{
				_cells.Add(cell);
			}
		}

		public bool Contains(Cell cell)
		{
			return _cells.Contains(cell);
		}

		public CellSet Clone()
		{
			var clone = new CellSet(0, 0, 0, 0);
			clone._cells.AddRange(_cells);
			return clone;
		}

		/// <summary>
		/// The set mirrored on the diagonal (x and y swapped), as a flipped entity occupies it.
		/// </summary>
		public CellSet Flipped()
		{
			var flipped = new CellSet(0, 0, 0, 0);
			foreach (var cell in _cells)
			{
				flipped.Add(Cell.GetCell(cell.Y, cell.X));
			}

			return flipped;
		}

		/// <summary>
		/// The cells shifted by x, y.
		/// </summary>
		public List<Cell> Translated(int x, int y)
		{
			return _cells.Select(each => each.Translated(x, y)).ToList();
		}

		/// <summary>
		/// Writes the count and then x, y of every cell.
		/// </summary>
		public void Serialize(BinaryWriter writer)
		{
			writer.Write(_cells.Count);
			foreach (var cell in _cells)
			{
				writer.Write(cell.X);
				writer.Write(cell.Y);
			}
		}

		/// <summary>
		/// Reads what Serialize wrote, replacing the cells of this set.
		/// </summary>
		public void Deserialize(BinaryReader reader)
		{
			_cells.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				int x = reader.ReadInt32();
				int y = reader.ReadInt32();
				Add(Cell.GetCell(x, y));
			}
		}

		public IEnumerator<Cell> GetEnumerator()
		{
			return _cells.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
