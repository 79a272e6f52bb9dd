/*
 * Turns each spatial callback of its entity into one bus message that names this module as sender
 * and Owner as the entity; the old cells and old footprint passed in are not forwarded.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// Publishes the entity's moves, flips and footprint changes on the bus, for the renderers.
	/// </summary>
	public class SpatialStatePublisherModule : IGameEntityModule, ISpatialStateListener
	{
		private readonly IMessageBus _messageBus;

		public SpatialStatePublisherModule(IMessageBus messageBus)
		{
			_messageBus = messageBus;
		}

		/// <summary>
		/// Read when each message is built, so every message names whatever entity this holds at
		/// that moment.
		/// </summary>
		public GameEntity Owner { get; set; }

		public void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
		{
			_messageBus.Publish(new EntityMovedMessage(this, Owner));
		}

		public void OnSpatialFlipped(IEnumerable<Cell> oldOccupiedCells)
		{
			_messageBus.Publish(new EntityFlippedMessage(this, Owner));
		}

		public void OnDeformed(IEnumerable<Cell> oldOccupiedCells)
		{
			_messageBus.Publish(new EntityDeformedMessage(this, Owner));
		}
	}
}
