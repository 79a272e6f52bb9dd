using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the animals built of an enclosure category (the card category that animals share with their enclosures).
	/// </summary>
	public class BuildAnimalByEnclosureCategoryTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly int _categoryId;

		public BuildAnimalByEnclosureCategoryTaskTrigger(IMessageBus bus, int categoryId) : base(bus, true)
		{
			_categoryId = categoryId;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			return data.GameEntityType == GameEntityTypeZoo.ANIMALS && IsOfCategory(data, _categoryId);
		}
	}
}
