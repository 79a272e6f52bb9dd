using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Tasks.TaskIconProvider
{
	/// <summary>
	/// Shows the image of a card (named by the card's name); none for an unknown card.
	/// </summary>
	public class TaskCardImageProvider : ITaskImageProvider
	{
		private readonly int _cardId;
		private readonly ICardManager _cards;

		public TaskCardImageProvider(int cardId, ICardManager cards)
		{
			_cardId = cardId;
			_cards = cards;
		}

		public string ImageName
		{
			get
			{
				ICard card = _cards.GetCard(_cardId);
				return card == null ? null : card.name;
			}
		}
	}
}
