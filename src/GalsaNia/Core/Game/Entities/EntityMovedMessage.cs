/*
 * Carries the entity that moved; Entity is set in the constructor and read-only afterwards.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// An entity moved.
	/// </summary>
	public class EntityMovedMessage : MessageBase
	{
		public EntityMovedMessage(object sender, GameEntity entity) : base(sender)
		{
			Entity = entity;
		}

		public GameEntity Entity { get; private set; }
	}
}
