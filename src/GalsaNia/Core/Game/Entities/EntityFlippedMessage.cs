/*
 * Carries the entity that flipped; Entity is set in the constructor and read-only afterwards.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// An entity flipped.
	/// </summary>
	public class EntityFlippedMessage : MessageBase
	{
		public EntityFlippedMessage(object sender, GameEntity entity) : base(sender)
		{
			Entity = entity;
		}

		public GameEntity Entity { get; private set; }
	}
}
