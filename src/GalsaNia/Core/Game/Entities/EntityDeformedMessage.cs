using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// An entity changed its footprint.
	/// </summary>
	public class EntityDeformedMessage : MessageBase
	{
		public EntityDeformedMessage(object sender, GameEntity entity) : base(sender)
		{
			Entity = entity;
		}

		public GameEntity Entity { get; private set; }
	}
}
