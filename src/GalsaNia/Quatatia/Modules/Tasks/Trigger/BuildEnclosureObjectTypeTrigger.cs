/*
 * Fires once per built enclosure object whose template's enclosure_object_type equals the given
 * string. onlyWithXp is fixed to true, so builds that gained no experience are skipped.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the enclosure objects built of one type (feeding place ...).
	/// </summary>
	public class BuildEnclosureObjectTypeTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly string _objectType;

		public BuildEnclosureObjectTypeTrigger(IMessageBus bus, string objectType) : base(bus, true)
		{
			_objectType = objectType;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// A null template from entities lacking the enclosure-object module fails the pattern,
			// so no other kind counts.
			return GetTemplate<VOEnclosureObjectTemplate, VOEnclosureObject>(entity) is VOEnclosureObjectTemplate template && template.enclosure_object_type == _objectType;
		}
	}
}
