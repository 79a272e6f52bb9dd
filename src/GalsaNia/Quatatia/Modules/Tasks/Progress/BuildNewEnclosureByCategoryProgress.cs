using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of different enclosures (cards) in the park of the category.
	/// </summary>
	public class BuildNewEnclosureByCategoryProgress : ParkObjectTaskProgress
	{
		private readonly int _categoryId;

		public BuildNewEnclosureByCategoryProgress(IEntityManager entityManager, int categoryId) : base(entityManager)
		{
			_categoryId = categoryId;
		}

		public override float GetCount()
		{
			return GetObjectsOfCategory(GameEntityTypeZoo.ENCLOSURES, _categoryId, Cards).Select(each => each.CardId).Distinct().Count();
		}
	}
}
