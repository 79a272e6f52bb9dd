using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// An entity changed its visual state.
	/// </summary>
	public class EntityStateChangedMessage : MessageBase
	{
		public EntityStateChangedMessage(object sender, GameEntity entity) : base(sender)
		{
			Entity = entity;
		}

		public GameEntity Entity { get; private set; }
	}
}
