/*
 * Fires once per built park object of any kind made from the given card id, skipping builds that
 * gained no experience.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the park objects built from one card.
	/// </summary>
	public class BuildCardTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly int _cardId;

		public BuildCardTaskTrigger(IMessageBus bus, int cardId) : base(bus, true)
		{
			_cardId = cardId;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// There is no entity type check, so animals, buildings and decorations from this card
			// all count.
			return data.CardId == _cardId;
		}
	}
}
