using System;
using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// Spatial state of a placed object: a footprint (LocalCells) anchored at a cell. Moves, flips
	/// and footprint changes are told to the entity's ISpatialStateListener modules.
	/// </summary>
	public class SpatialModule : ISpatialModule
	{
		#region Fields

		private float _x;
		private float _y;
		private CellSet _localCells = new CellSet(0, 0, 1, 1);
		private List<Cell> _occupiedCells;

		#endregion

		#region Constructors

		public SpatialModule(GameEntity owner)
		{
			Owner = owner;
			UpdateOccupiedCells();
		}

		#endregion

		#region Properties

		public GameEntity Owner { get; set; }

		public float X
		{
			get { return _x; }
		}

		public float Y
		{
			get { return _y; }
		}

		public Cell Cell
		{
			get { return Cell.GetCell((int)Math.Floor(_x), (int)Math.Floor(_y)); }
		}

		public bool Flipped { get; private set; }

		public CellSet LocalCells
		{
			get { return _localCells; }
		}

		public ICollection<Cell> OccupiedCells
		{
			get { return _occupiedCells; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets position and footprint at once (the footprint is taken as it is, flip included).
		/// </summary>
		public void Reset(float x, float y, CellSet localCells)
		{
			var oldOccupied = _occupiedCells;
			_x = x;
			_y = y;
			_localCells = localCells ?? new CellSet(0, 0, 0, 0);
			UpdateOccupiedCells();
			if (Owner != null)
			{
				Owner.NotifyDeformed(oldOccupied);
			}
		}

		public void MoveTo(Cell cell)
		{
			MoveTo(cell.X, cell.Y);
		}

		public virtual void MoveTo(float x, float y)
		{
			var oldCell = Cell;
			var oldOccupied = _occupiedCells;
			_x = x;
			_y = y;
			UpdateOccupiedCells();
			if (Owner != null)
			{
				Owner.NotifyMoved(oldCell, Cell, oldOccupied);
			}
		}

		/// <summary>
		/// Mirrors the footprint on the diagonal and toggles Flipped.
		/// </summary>
		public void Flip()
		{
			var oldOccupied = _occupiedCells;
			Flipped = !Flipped;
			_localCells = _localCells.Flipped();
			UpdateOccupiedCells();
			if (Owner != null)
			{
				Owner.NotifyFlipped(oldOccupied);
			}
		}

		protected virtual void UpdateOccupiedCells()
		{
			var anchor = Cell;
			_occupiedCells = _localCells.Translated(anchor.X, anchor.Y);
		}

		#endregion
	}
}
