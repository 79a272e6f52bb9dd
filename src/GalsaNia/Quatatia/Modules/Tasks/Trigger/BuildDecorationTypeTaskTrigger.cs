/*
 * Fires once per built decoration whose template's decoration_type equals the given string,
 * matched exactly.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the decorations built of one decoration type (plant ...).
	/// </summary>
	public class BuildDecorationTypeTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly string _decorationType;

		/// <summary>
		/// onlyWithXp defaults to true; with false, a decoration placed again without gaining
		/// experience also counts.
		/// </summary>
		public BuildDecorationTypeTaskTrigger(IMessageBus bus, string decorationType, bool onlyWithXp = true) : base(bus, onlyWithXp)
		{
			_decorationType = decorationType;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// Entities lacking the decoration-typed data module yield a null template and fail the
			// pattern.
			return GetTemplate<VODecorationTemplate, VODecoration>(entity) is VODecorationTemplate template && template.decoration_type == _decorationType;
		}
	}
}
