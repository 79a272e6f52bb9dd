using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of animals in the park whose card is of the category.
	/// </summary>
	public class BuildAnimalProgress : ParkObjectTaskProgress
	{
		private readonly int _categoryId;

		public BuildAnimalProgress(IEntityManager entityManager, int categoryId) : base(entityManager)
		{
			_categoryId = categoryId;
		}

		public override float GetCount()
		{
			return GetObjectsOfCategory(GameEntityTypeZoo.ANIMALS, _categoryId, Cards).Count();
		}
	}
}
