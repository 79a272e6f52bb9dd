using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// Moves (and flips) a placed entity: the player drops it on a cell, a valid spot is sent to
	/// the server as an update, and the server's answer keeps it there or puts it back where it
	/// stood when the mode started. Leaving the mode before the drop also puts it back.
	/// </summary>
	public class MoveEntityInputMode : InputMode, IPlacementInputMode
	{
		#region Private Members

		private Cell _startCell;
		private bool _startFlipped;
		private bool _committed;

		#endregion

		#region Constructor

		/// <summary>
		/// The flag is passed as false by every caller in the game; its use is not known.
		/// </summary>
		public MoveEntityInputMode(GameEntity entity, bool flag)
		{
			Entity = entity;
		}

		#endregion

		#region Public Members

		public GameEntity Entity { get; protected set; }

		#endregion

		#region Public Methods

		public override void Start()
		{
			_committed = false;
			_startCell = Entity.Spatial.Cell;
			_startFlipped = Entity.Spatial.Flipped;
		}

		public override void Stop()
		{
			if (!_committed)
			{
				Restore();
			}
		}

		public void Flip()
		{
			Entity.Spatial.Flip();
		}

		/// <summary>
		/// Puts the entity on the cell. A spot its placement modules reject keeps the mode running
		/// (false); a valid one is committed and waits for the server.
		/// </summary>
		public bool Drop(Cell cell)
		{
			Entity.Spatial.MoveTo(cell);
			IEnumerable<NotPlacableReason> reasons;
			if (Entity.GetModules<IPlacableModule>().Any(each => each.GetInvalidCells(out reasons).Any()))
			{
				return false;
			}

			_committed = true;
			Commit(Entity.GetModule<ParkObjectDataProvider>());
			return true;
		}

		public void ServerConfirmed()
		{
			Finish();
		}

		public void ServerCanceled()
		{
			_committed = false;
			Finish();
		}

		#endregion

		#region Protected Methods

		protected virtual void Commit(ParkObjectDataProvider provider)
		{
			provider.CommitUpdate(this);
		}

		/// <summary>
		/// Puts the entity back where and how it stood when the mode started.
		/// </summary>
		protected virtual void Restore()
		{
			if (_startCell != null)
			{
				Entity.Spatial.MoveTo(_startCell);
			}
			if (Entity.Spatial.Flipped != _startFlipped)
			{
				Entity.Spatial.Flip();
			}
		}

		#endregion
	}
}
