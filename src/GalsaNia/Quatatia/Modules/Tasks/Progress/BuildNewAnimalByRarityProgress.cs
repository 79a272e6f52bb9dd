using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of different species in the park among the animals whose card is of the rarity; the species is read from the animal templates.
	/// </summary>
	public class BuildNewAnimalByRarityProgress : ParkObjectTaskProgress
	{
		private readonly IFactoryManager _factoryManager;
		private readonly ICardManager _cardManager;
		private readonly CardRarity _rarity;

		public BuildNewAnimalByRarityProgress(IFactoryManager factoryManager, IEntityManager entityManager, ICardManager cardManager, CardRarity rarity) : base(entityManager)
		{
			_factoryManager = factoryManager;
			_cardManager = cardManager;
			_rarity = rarity;
		}

		public override float GetCount()
		{
			return GetObjects(GameEntityTypeZoo.ANIMALS).Where(each => IsOfRarity(each.CardId)).Select(each => SpeciesOf(_factoryManager, each)).Distinct().Count();
		}

		private bool IsOfRarity(int cardId)
		{
			ICard card = _cardManager.GetCard(cardId);
			return card != null && card.rarity == _rarity;
		}
	}
}
