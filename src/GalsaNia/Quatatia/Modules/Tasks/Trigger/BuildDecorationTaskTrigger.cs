/*
 * Fires once per built decoration whose card is in the given category. Decorations with unknown
 * cards never match.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the decorations built whose card is of the category.
	/// </summary>
	public class BuildDecorationTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly int _categoryId;

		/// <summary>
		/// onlyWithXp defaults to true, which skips builds that gained no experience; false counts
		/// those too.
		/// </summary>
		public BuildDecorationTaskTrigger(IMessageBus bus, int categoryId, bool onlyWithXp = true) : base(bus, onlyWithXp)
		{
			_categoryId = categoryId;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			return data.GameEntityType == GameEntityTypeZoo.DECORATIONS && IsOfCategory(data, _categoryId);
		}
	}
}
