/*
 * Fires once per built enclosure whose game object type equals the given string. Builds that
 * gained no experience are skipped, because onlyWithXp is fixed to true.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the enclosures built of one kind (game object type).
	/// </summary>
	public class BuildEnclosureTypeTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly string _enclosureType;

		public BuildEnclosureTypeTrigger(IMessageBus bus, string enclosureType) : base(bus, true)
		{
			_enclosureType = enclosureType;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// Matching uses the type string, not the card, so no card lookup is needed.
			return data.GameEntityType == GameEntityTypeZoo.ENCLOSURES && data.GameObjectType == _enclosureType;
		}
	}
}
