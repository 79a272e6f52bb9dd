using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of animals of one kind (game object type) that live in an enclosure.
	/// </summary>
	public class HaveAnimalsInEnclosureProgress : ParkObjectTaskProgress
	{
		private readonly string _animalType;

		public HaveAnimalsInEnclosureProgress(IEntityManager entityManager, string animalType) : base(entityManager)
		{
			_animalType = animalType;
		}

		public override float GetCount()
		{
			return GetObjects(GameEntityTypeZoo.ANIMALS).Count(each => each.GameObjectType == _animalType && each is AnimalDataProvider animal && animal.EnclosureEntity != null);
		}
	}
}
