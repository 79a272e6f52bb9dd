using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of different species in the park among the animals whose card is of the (enclosure) category; the species is read from the animal templates.
	/// </summary>
	public class BuildNewAnimalByCategoryProgress : ParkObjectTaskProgress
	{
		private readonly IFactoryManager _factoryManager;
		private readonly int _categoryId;

		public BuildNewAnimalByCategoryProgress(IFactoryManager factoryManager, IEntityManager entityManager, int categoryId) : base(entityManager)
		{
			_factoryManager = factoryManager;
			_categoryId = categoryId;
		}

		public override float GetCount()
		{
			return GetObjectsOfCategory(GameEntityTypeZoo.ANIMALS, _categoryId, Cards).Select(each => SpeciesOf(_factoryManager, each)).Distinct().Count();
		}
	}
}
