/*
 * Fires once per built enclosure whose card is in the given category. onlyWithXp is fixed to true,
 * so builds that gained no experience are skipped.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the enclosures built whose card is of the category.
	/// </summary>
	public class BuildEnclosureTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly int _categoryId;

		public BuildEnclosureTaskTrigger(IMessageBus bus, int categoryId) : base(bus, true)
		{
			_categoryId = categoryId;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// An unknown card makes IsOfCategory false, so such enclosures never count.
			return data.GameEntityType == GameEntityTypeZoo.ENCLOSURES && IsOfCategory(data, _categoryId);
		}
	}
}
