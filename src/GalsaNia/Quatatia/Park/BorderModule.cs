using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The fence of an enclosure: the occupied cells on its edge. Inside lie the inner cells; the
	/// fence cells are the spots where keepers work (relative to the enclosure's cell).
	/// </summary>
	public class BorderModule : IGameEntityModule
	{
		#region Public Members

		public GameEntity Owner { get; set; }

		/// <summary>
		/// The occupied cells whose four neighbours are occupied too.
		/// </summary>
		public ICollection<Cell> InnerCells
		{
			get
			{
				var occupied = Occupied;
				return occupied.Where(each => IsInner(occupied, each)).ToList();
			}
		}

		/// <summary>
		/// The fence cells relative to the enclosure's cell, read anew on each enumeration so they
		/// follow moves and extensions.
		/// </summary>
		public IEnumerable<Cell> SpotCells
		{
			get
			{
				var occupied = Occupied;
				var origin = Owner == null || Owner.Spatial == null ? null : Owner.Spatial.Cell;
				foreach (var cell in occupied.Where(each => !IsInner(occupied, each)).ToList())
				{
					yield return Cell.GetCell(cell.X - origin.X, cell.Y - origin.Y);
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// A new tile chunk of the enclosure's area, to build the fence from (it is used up). Its
		/// tiles are relative to the enclosure's anchor (LocalCells), since the fence sections are
		/// placed under the enclosure's game object.
		/// </summary>
		public TileChunk GetChunk()
		{
			var occupied = Occupied;
			return occupied.Count == 0 ? null : new TileChunk(Owner.Spatial.LocalCells);
		}

		#endregion

		#region Private Methods

		private ICollection<Cell> Occupied
		{
			get
			{
				return Owner == null || Owner.Spatial == null || Owner.Spatial.OccupiedCells == null
					? (ICollection<Cell>)new List<Cell>()
					: Owner.Spatial.OccupiedCells;
			}
		}

		private static bool IsInner(ICollection<Cell> occupied, Cell cell)
		{
			return occupied.Contains(cell.Translated(1, 0)) && occupied.Contains(cell.Translated(-1, 0))
				&& occupied.Contains(cell.Translated(0, 1)) && occupied.Contains(cell.Translated(0, -1));
		}

		#endregion
	}
}
