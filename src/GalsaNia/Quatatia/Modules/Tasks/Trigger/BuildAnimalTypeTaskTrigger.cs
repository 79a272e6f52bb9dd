/*
 * Fires once per built animal whose game object type equals the given string, compared exactly and
 * case-sensitively.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the animals built of one kind (game object type).
	/// </summary>
	public class BuildAnimalTypeTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly string _animalType;

		/// <summary>
		/// onlyWithXp defaults to true; passing false also counts builds that gained no experience.
		/// </summary>
		public BuildAnimalTypeTaskTrigger(IMessageBus bus, string animalType, bool onlyWithXp = true) : base(bus, onlyWithXp)
		{
			_animalType = animalType;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			return data.GameEntityType == GameEntityTypeZoo.ANIMALS && data.GameObjectType == _animalType;
		}
	}
}
