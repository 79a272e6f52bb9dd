/*
 * Fires once per built animal whose card has the given rarity. onlyWithXp is fixed to true, so
 * builds that gained no experience are skipped.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the animals built whose card is of the rarity.
	/// </summary>
	public class BuildAnimalByRarityTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly CardRarity _rarity;

		public BuildAnimalByRarityTaskTrigger(IMessageBus bus, CardRarity rarity) : base(bus, true)
		{
			_rarity = rarity;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// Only animals get a card lookup; other kinds and unknown cards give null and no
			// match.
			ICard card = data.GameEntityType == GameEntityTypeZoo.ANIMALS ? GetCard(data) : null;
			return card != null && card.rarity == _rarity;
		}
	}
}
