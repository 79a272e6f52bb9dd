using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of enclosures in the park whose card is of the category.
	/// </summary>
	public class BuildEnclosureProgress : ParkObjectTaskProgress
	{
		private readonly int _categoryId;

		public BuildEnclosureProgress(IEntityManager entityManager, int categoryId) : base(entityManager)
		{
			_categoryId = categoryId;
		}

		public override float GetCount()
		{
			return GetObjectsOfCategory(GameEntityTypeZoo.ENCLOSURES, _categoryId, Cards).Count();
		}
	}
}
