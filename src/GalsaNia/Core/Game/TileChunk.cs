using System.Collections.Generic;

namespace GalsaNia.Core.Game
{
	/// <summary>
	/// The cells of an area as tiles typed by their open sides and corners (TileTerminator), for
	/// building a border such as a fence around it. Tiles are removed as the border is built.
	/// </summary>
	public class TileChunk
	{
		#region Fields

		public List<Tile> tiles = new List<Tile>();

		#endregion

		#region Constructors

		/// <summary>
		/// Types every cell of the area by which of its neighbours lie outside it: each outside
		/// side sets its bit; a cell with no outside side but an outside diagonal is an inner
		/// corner; a cell fully inside is 0.
		/// </summary>
		public TileChunk(IEnumerable<Cell> cells)
		{
			var inside = new HashSet<Cell>(cells);
			foreach (var cell in inside)
			{
				int x = cell.X;
				int y = cell.Y;
				int type = 0;
				if (!inside.Contains(Cell.GetCell(x, y - 1))) type |= TileTerminator.NE;
				if (!inside.Contains(Cell.GetCell(x + 1, y))) type |= TileTerminator.SE;
				if (!inside.Contains(Cell.GetCell(x, y + 1))) type |= TileTerminator.SW;
				if (!inside.Contains(Cell.GetCell(x - 1, y))) type |= TileTerminator.NW;

				if (type == 0)
				{
					if (!inside.Contains(Cell.GetCell(x - 1, y - 1))) type = TileTerminator.INNER_N;
					else if (!inside.Contains(Cell.GetCell(x + 1, y - 1))) type = TileTerminator.INNER_E;
					else if (!inside.Contains(Cell.GetCell(x + 1, y + 1))) type = TileTerminator.INNER_S;
					else if (!inside.Contains(Cell.GetCell(x - 1, y + 1))) type = TileTerminator.INNER_W;
				}

				tiles.Add(new Tile(x, y, type));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The tile at x, y, or null when there is none (never was, or removed).
		/// </summary>
		public Tile getTile(int x, int y)
		{
			return tiles.Find(each => each.x == x && each.y == y);
		}

		public void removeTile(int x, int y)
		{
			tiles.RemoveAll(each => each.x == x && each.y == y);
		}

		/// <summary>
		/// Removes every tile of the given type.
		/// </summary>
		public void removeAll(int type)
		{
			tiles.RemoveAll(each => each.type == type);
		}

		#endregion
	}
}
