/*
 * Counts a build toward a task when the built park object has the given game object type and its
 * catalog card has the given card type; builds that granted no experience are skipped by the base
 * trigger.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the park objects built of one card type and game object type.
	/// </summary>
	public class BuildTypeTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly CardType _cardType;
		private readonly string _type;

		public BuildTypeTaskTrigger(IMessageBus bus, CardType cardType, string type) : base(bus, true)
		{
			_cardType = cardType;
			_type = type;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// The card is looked up only when the game object type matches, and an unknown card
			// (null) never counts.
			ICard card = data.GameObjectType == _type ? GetCard(data) : null;
			return card != null && card.type == _cardType;
		}
	}
}
