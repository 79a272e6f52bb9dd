using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Entities of one render layer were added to an entity manager.
	/// </summary>
	public class EntitiesAddedMessage : MessageBase
	{
		public EntitiesAddedMessage(object sender, IEnumerable<GameEntity> entities, string layer) : base(sender)
		{
			Entities = entities;
			Layer = layer;
		}

		public IEnumerable<GameEntity> Entities { get; private set; }

		public string Layer { get; private set; }
	}
}
