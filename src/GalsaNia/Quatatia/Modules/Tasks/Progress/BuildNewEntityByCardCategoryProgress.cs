using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of different objects (cards) of one kind in the park whose card is of the category.
	/// </summary>
	public class BuildNewEntityByCardCategoryProgress : ParkObjectTaskProgress
	{
		private readonly ICardManager _cardManager;
		private readonly int _categoryId;
		private readonly GameEntityType _type;

		public BuildNewEntityByCardCategoryProgress(IEntityManager entityManager, ICardManager cardManager, int categoryId, GameEntityType type) : base(entityManager)
		{
			_cardManager = cardManager;
			_categoryId = categoryId;
			_type = type;
		}

		public override float GetCount()
		{
			return GetObjectsOfCategory(_type, _categoryId, _cardManager).Select(each => each.CardId).Distinct().Count();
		}
	}
}
